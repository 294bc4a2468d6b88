/*
 * View model for an activation page that shows either the licensed or the not-licensed apps as
 * lists of user controls loaded from ActivationsFactory. It subscribes to each control's view
 * model so that Activate and Manage clicks open a detail page. Activate opens a
 * LicenseRequiredView, and a finished activation reloads the licensed list. Manage asks
 * ServerModel for child licenses and opens either a LicenseParentView or a LicenseLoginView; a
 * finished login runs the Manage path again. The first load runs at construction if
 * GlobalInfoHolder.IsSSLBroken is already true, and otherwise when SSLBrokenChanged fires with
 * that flag true.
 */
using Soft_Hub.ViewModels.Commands;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.Models.PageModels;
using Soft_Hub.Models.Classes;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soft_Hub.Views.OtherViews.ActivateViews;
using Soft_Hub.ViewModels.OtherViewModels.ActivateViewModels;
using System.Threading.Tasks;
using Soft_Hub.Models.WebModels;
using System.Collections.Generic;
using Soft_Hub.Classes.EventArgsClasses;
using Soft_Hub.Models.OtherModels;

namespace Soft_Hub.ViewModels
{
    class ActivationPageViewModel : BaseViewModel
    {
        //  Strings of main label text
        static private readonly string[] mainLabelsArray = { "Доступные", "Не доступные", "Активация", "Управление" };
        //  All apps are licensed
        private ObservableCollection<UserControl> activatedApps;
        /// <summary>
        /// The whole collection is replaced on each load, so the setter's notification is what
        /// makes the view rebind. Every item's DataContext is read as an ActivateControlViewModel.
        /// </summary>
        public ObservableCollection<UserControl> ActivatedApps
        {
            get { return activatedApps; }
            set
            {
                activatedApps = value;
                OnPropertyChanged("ActivatedApps");
            }
        }
        //  All apps are not licensed
        private ObservableCollection<UserControl> notActivatedApps;
        public ObservableCollection<UserControl> NotActivatedApps
        {
            get { return notActivatedApps; }
            set
            {
                notActivatedApps = value;
                OnPropertyChanged("NotActivatedApps");
            }
        }
        //  Text
        private string mainLabelText;
        public string MainLabelText
        {
            get { return mainLabelText; }
            set
            {
                mainLabelText = value;
                OnPropertyChanged("MainLabelText");
            }
        }
        //  No apps activated label
        private Visibility noAppsActivatedVisibility;
        public Visibility NoAppsActivatedVisibility
        {
            get { return noAppsActivatedVisibility; }
            set
            {
                noAppsActivatedVisibility = value;
                OnPropertyChanged("NoAppsActivatedVisibility");
            }
        }
        //  All apps activated label
        private Visibility allAppsActivatedVisibility;
        public Visibility AllAppsActivatedVisibility
        {
            get { return allAppsActivatedVisibility; }
            set
            {
                allAppsActivatedVisibility = value;
                OnPropertyChanged("AllAppsActivatedVisibility");
            }
        }
        private Visibility allActivatedAppsVisibility;
        public Visibility AllActivatedAppsVisibility
        {
            get { return allActivatedAppsVisibility; }
            set
            {
                allActivatedAppsVisibility = value;
                OnPropertyChanged("AllActivatedAppsVisibility");
            }
        }
        private Visibility notActivatedAppsVisibility;
        public Visibility NotActivatedAppsVisibility
        {
            get { return notActivatedAppsVisibility; }
            set
            {
                notActivatedAppsVisibility = value;
                OnPropertyChanged("NotActivatedAppsVisibility");
            }
        }
        /// <summary>
        /// Cleared while a list is loading and set again afterwards, so that both list buttons are
        /// disabled while a load is in progress.
        /// </summary>
        private bool areButtonsEnabled;
        public bool AreButtonsEnabled
        {
            get { return areButtonsEnabled; }
            set
            {
                areButtonsEnabled = value;
                OnPropertyChanged("AreButtonsEnabled");
            }
        }
        /// <summary>
        /// Holds the detail page (activation, parent or login view) shown in place of the lists.
        /// </summary>
        private Page onClickedContent;
        public Page OnClickedContent
        {
            get { return onClickedContent; }
            set
            {
                onClickedContent = value;
                OnPropertyChanged("OnClickedContent");
            }
        }
        private Visibility onClickedContentVisibility;
        public Visibility OnClickedContentVisibility
        {
            get { return onClickedContentVisibility; }
            set
            {
                onClickedContentVisibility = value;
                OnPropertyChanged("OnClickedContentVisibility");
            }
        }
        //  Buttons Commands
        public ICommand AvailableCommand { get; set; }
        public ICommand NotAvailableCommand { get; set; }
        /// <summary>
        /// Both handlers ignore their parameter and start the load without blocking the command.
        /// </summary>
        private async void OnAvailableCommand(object paramenter)
        {
            await OnAvailable();
        }
        private async void OnNotAvailableCommand(object paramenter)
        {
            await OnNotAvailable();
        }
        //  Constructor
        internal ActivationPageViewModel()
        {
            AvailableCommand = new DelegateCommand(OnAvailableCommand);
            NotAvailableCommand = new DelegateCommand(OnNotAvailableCommand);
            // If the flag is already set, the load starts now; the subscription below covers later
            // changes.
            if (GlobalInfoHolder.IsSSLBroken) SetUpProgram();
            GlobalInfoHolder.SSLBrokenChanged += OnSSLBreakChange;
        }
        //  Buttons commands
        async Task OnAvailable()
        {
            MainLabelText = mainLabelsArray[0];
            AreButtonsEnabled = false;
            // Hides every region, including any open detail page, before the new list arrives.
            CollapseAll();
            // Detaches from the old controls before the collection is replaced, so repeated loads
            // never leave handlers that fire twice or keep old controls reporting here.
            if (ActivatedApps != null) foreach (UserControl userControl in ActivatedApps) (userControl.DataContext as ActivateControlViewModel).OnManageClicked -= OnManageClicked;
            var apps = await ActivationsFactory.GetLicensedApps();
            // On an empty result, ActivatedApps keeps its previous collection, but that region
            // stays collapsed and only the no-apps label is shown.
            if (apps.Count > 0)
            {
                ActivatedApps = apps;
                AllActivatedAppsVisibility = Visibility.Visible;
                if (ActivatedApps != null) foreach (UserControl userControl in ActivatedApps) (userControl.DataContext as ActivateControlViewModel).OnManageClicked += OnManageClicked;
            }
            else NoAppsActivatedVisibility = Visibility.Visible;
            AreButtonsEnabled = true;
        }
        /// <summary>
        /// Mirrors OnAvailable for the not-licensed list: it uses label index 1 and the Activate
        /// event, and shows the all-activated label when the result is empty.
        /// </summary>
        async Task OnNotAvailable()
        {
            MainLabelText = mainLabelsArray[1];
            AreButtonsEnabled = false;
            CollapseAll();
            if (NotActivatedApps != null) foreach (UserControl userControl in NotActivatedApps) (userControl.DataContext as ActivateControlViewModel).OnActivateClicked -= OnActivateClicked;
            var apps = await ActivationsFactory.GetNotLicensedApps();
            if (apps.Count > 0)
            {
                NotActivatedApps = apps;
                NotActivatedAppsVisibility = Visibility.Visible;
                if (NotActivatedApps != null) foreach (UserControl userControl in NotActivatedApps) (userControl.DataContext as ActivateControlViewModel).OnActivateClicked += OnActivateClicked;
            }
            else AllAppsActivatedVisibility = Visibility.Visible;
            AreButtonsEnabled = true;
        }
        /// <summary>
        /// Every caller runs this first and then makes exactly one region visible.
        /// </summary>
        private void CollapseAll()
        {
            NoAppsActivatedVisibility = Visibility.Collapsed;
            AllAppsActivatedVisibility = Visibility.Collapsed;
            AllActivatedAppsVisibility = Visibility.Collapsed;
            NotActivatedAppsVisibility = Visibility.Collapsed;
            OnClickedContentVisibility = Visibility.Collapsed;
        }
        //  Events
        //        =======================================================================================\\
        /// ***NOTIFICATIONS***///
        //  SSL
        private void OnSSLBreakChange(object sender, EventArgs args)
        {
            if (GlobalInfoHolder.IsSSLBroken)
                SetUpProgram();
        }
        //  Program set up loaded
        internal async void SetUpProgram() => await OnAvailable();
        /// ***ACTIVATIONS***///
        //  Not licensed app Activate button clicked
        private void OnActivateClicked(object sender, EventArgs args)
        {
            MainLabelText = mainLabelsArray[2];
            CollapseAll();
            OnClickedContentVisibility = Visibility.Visible;
            ProductClass product = sender as ProductClass;
            LicenseRequiredView licenseRequiredView = new LicenseRequiredView();
            LicenseRequiredViewModel licenseRequiredViewModel = new LicenseRequiredViewModel(product);
            licenseRequiredViewModel.AppActivated += OnAppActivated;
            licenseRequiredView.DataContext = licenseRequiredViewModel;
            OnClickedContent = licenseRequiredView;
        }
        //  App activated
        private void OnAppActivated(object sender, System.EventArgs args)
        {
            OnAvailableCommand(null);
        }

        /// ***MANAGER***///
        //  Licensed app Manage button clicked
        private async void OnManageClicked(object sender, StringEventArgs args)
        {
            MainLabelText = mainLabelsArray[3];
            CollapseAll();
            // The detail region is made visible before the server call, so it keeps showing the
            // previous OnClickedContent until a new page is assigned below.
            OnClickedContentVisibility = Visibility.Visible;
            ProductClass product = sender as ProductClass;
            //  Check if licenses were made as parent
            List<LicenseClass> children = await ServerModel.GetAllChildrenFromParent(product, args.Parameter);
            //  Licenses made as parent
            if (children != null && children.Count > 0)
            {
                LicenseParentView licenseParentView = new LicenseParentView();
                LicenseParentViewModel licenseParentViewModel = new LicenseParentViewModel(product, args.Parameter);
                licenseParentView.DataContext = licenseParentViewModel;
                OnClickedContent = licenseParentView;
            }
            //  Licenses made as default
            else
            {
                LicenseLoginView licenseLoginView = new LicenseLoginView();
                LicenseLoginViewModel licenseLoginViewModel = new LicenseLoginViewModel(product);
                // When the login completes, the whole Manage path runs again.
                licenseLoginViewModel.LoginCompleted += OnParentEntered;
                licenseLoginView.DataContext = licenseLoginViewModel;
                OnClickedContent = licenseLoginView;
            }
        }

        /// ***MANAGER***///
        //  Parent entered
        private void OnParentEntered(object sender, StringEventArgs args)
        {
            OnManageClicked(sender, args);
        }
    }
}
//        =======================================================================================//
