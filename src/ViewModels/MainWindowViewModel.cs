/*
 * Drives the main window: its size and state, the page in the main frame, the tab selection, the
 * logo and background, and the busy indicator. The constructor registers a waiter with
 * WaiterHelper and starts WaitAllSetUps. That method prepares the identifier and SSL, sets the
 * global IsSSLBroken flag that other view models wait for, resets the window size, starts the
 * update loop and, when online, loads visuals before removing the waiter. Each WaiterHelper change
 * switches between the progress bar and the done marker. Tab indices choose pages through
 * PageFactory, and the window commands act on the Window passed as their parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NetSparkleUpdater;
using NetSparkleUpdater.Enums;
using NetSparkleUpdater.Interfaces;
using NetSparkleUpdater.SignatureVerifiers;
using NetSparkleUpdater.UI.WPF;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;
using Soft_Hub.EventArgsClasses.Classes;
using Soft_Hub.Models;
using Soft_Hub.Models.Helpers;
using Soft_Hub.Models.OtherModels;
using Soft_Hub.Models.PageModels;
using Soft_Hub.Models.SecurityModels;
using Soft_Hub.Models.WebModels;
using Soft_Hub.Classes.EventArgsClasses;

namespace Soft_Hub.ViewModels
{
    internal class MainWindowViewModel : BaseViewModel
    {
        #region EventHandlers
        internal event EventHandler<WindowStateChangedEventArgs> WindowStateChanged;
        /// <summary>
        /// Raised by the CurrentWindowWidth and CurrentWindowHeight setters with the value just
        /// stored.
        /// </summary>
        internal event EventHandler<IntEventArgs> WindowWidthChanged;
        internal event EventHandler<IntEventArgs> WindowHeightChanged;
        #endregion

        #region Props
        public BitmapImage LogoImage
        {
            get { return logoImage; }
            set
            {
                logoImage = value;
                OnPropertyChanged(nameof(LogoImage));
            }
        }

        public WindowState CurrentWindowState
        {
            get { return currentWindowState; }
            set
            {
                currentWindowState = value;
                OnPropertyChanged(nameof(CurrentWindowState));
                // Every assignment, even of an unchanged state, also realigns the maximize and
                // restore buttons through OnStateChanged.
                OnStateChanged(currentWindowState);
            }
        }

        public Visibility MaximizeButtonVisibility
        {
            get { return maximizeButtonVisibility; }
            set
            {
                maximizeButtonVisibility = value;
                OnPropertyChanged(nameof(MaximizeButtonVisibility));
            }
        }

        public Visibility RestoreButtonVisibility
        {
            get { return restoreButtonVisibility; }
            set
            {
                restoreButtonVisibility = value;
                OnPropertyChanged(nameof(RestoreButtonVisibility));
            }
        }

        public Visibility ProgressBarVisibility
        {
            get { return progressBarVisibility; }
            set
            {
                progressBarVisibility = value;
                OnPropertyChanged(nameof(ProgressBarVisibility));
            }
        }

        public Visibility CheckAllDoneVisibility
        {
            get { return checkAllDoneVisibility; }
            set
            {
                checkAllDoneVisibility = value;
                OnPropertyChanged(nameof(CheckAllDoneVisibility));
            }
        }

        public int CurrentWindowWidth
        {
            get { return currentWindowWidth; }
            set
            {
                currentWindowWidth = value;
                OnPropertyChanged(nameof(CurrentWindowWidth));

                WindowWidthChanged?.Invoke(this, new IntEventArgs(currentWindowWidth));
            }
        }

        public int CurrentWindowHeight
        {
            get { return currentWindowHeight; }
            set
            {
                currentWindowHeight = value;
                OnPropertyChanged(nameof(CurrentWindowHeight));

                WindowHeightChanged?.Invoke(this, new IntEventArgs(currentWindowHeight));
            }
        }

        public Page MainFrameSource
        {
            get { return mainFrameSource; }
            set
            {
                mainFrameSource = value;
                OnPropertyChanged(nameof(MainFrameSource));
            }
        }

        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                selectedTabIndex = value;
                OnPropertyChanged(nameof(SelectedTabIndex));

                // Setting the index both notifies the view and may swap the frame page; only 0 and
                // 1 change the page, see TabSelectionChanged.
                TabSelectionChanged(selectedTabIndex);
            }
        }

        public SolidColorBrush BackgroundImage
        {
            get { return backgroundImage; }
            set
            {
                backgroundImage = value;
                OnPropertyChanged(nameof(BackgroundImage));
            }
        }
        #endregion

        #region ICommands
        public ICommand MinimizeWindowCommand { get; set; }
        public ICommand MaximizeWindowCommand { get; set; }
        public ICommand RestoreWindowCommand { get; set; }
        public ICommand CloseWindowCommand { get; set; }
        public ICommand DevCommand { get; set; }
        #endregion

        BitmapImage logoImage;
        WindowState currentWindowState;

        Visibility maximizeButtonVisibility;
        Visibility restoreButtonVisibility;
        Visibility progressBarVisibility;
        Visibility checkAllDoneVisibility;

        int currentWindowWidth;
        int currentWindowHeight;

        Page mainFrameSource;

        int selectedTabIndex;

        SolidColorBrush backgroundImage;

        #region Methods
        private void OnOpenDevCommand(object paramenter)
        {
            // The page is set before the tabs are cleared; UnselectTabs sets index 2, which
            // TabSelectionChanged ignores, so the dev page stays in the frame.
            MainFrameSource = PageFactory.GetDevPageView();
            UnselectTabs();
        }

        private void OnStaticAllDoneChanged(object sender, System.EventArgs e)
        {
            // Ignores the event data and reads the current status from WaiterHelper afresh on
            // every change.
            OnActionChanged(WaiterHelper.GetWaiterStatus());
        }

        /// <summary>
        /// true hides the progress bar and shows the done marker; false does the reverse, so
        /// exactly one of the two is visible.
        /// </summary>
        private void OnActionChanged(bool done)
        {
            if (done)
            {
                ProgressBarVisibility = Visibility.Collapsed;
                CheckAllDoneVisibility = Visibility.Visible;
            }
            else
            {
                ProgressBarVisibility = Visibility.Visible;
                CheckAllDoneVisibility = Visibility.Collapsed;
            }
        }

        private async void WaitAllSetUps()
        {
            await SecurityHelper.InitIdentifier();

            WebHelper.InitiateSSLTrust();
            // The result of WaitForSSLBreak becomes the connection flag, but IsSSLBroken is set to
            // true either way, so pages waiting on that flag, such as the main page, load even
            // without a connection.
            GlobalInfoHolder.HasInternetConnection = WebHelper.WaitForSSLBreak();
            GlobalInfoHolder.IsSSLBroken = true;

            // Resets the window to Normal at 850 by 650, which also raises the width and height
            // events and realigns the maximize and restore buttons.
            SetUpProgram();

            UIFactory uiFactory = new UIFactory() { HideReleaseNotes = true, HideRemindMeLaterButton = true, HideSkipButton = true };

            // The appcast address is the DownloadsPath connection string, used here as a base URL,
            // plus the app's appcast path; the UI factory hides release notes and the remind-later
            // and skip buttons.
            new SparkleUpdater(System.Configuration.ConfigurationManager.ConnectionStrings["DownloadsPath"].ConnectionString + "/Apps/SoftHub/appcast.xml", new Ed25519Checker(SecurityMode.Unsafe)) { UIFactory = uiFactory, RelaunchAfterUpdate = false, CustomInstallerArguments = "", ShowsUIOnMainThread = true, LogWriter = new LogWriter(true) }.StartLoop(true, true);

            // Background, logo and update log need the network and are skipped entirely when
            // offline, leaving their previous values.
            if (GlobalInfoHolder.HasInternetConnection)
            {
                BackgroundImage = MainWindowModel.GetAlternativeBackground();

                LogoImage = await MainWindowModel.GetLogoImage();
                await WebModel.UpdateLog();
            }

            // Balances the AddWaiter in the constructor; it runs only after every await above has
            // finished, so the progress bar stays up for the whole setup.
            WaiterHelper.RemoveWaiter();
        }

        private void SetUpProgram()
        {
            CurrentWindowState = WindowState.Normal;
            CurrentWindowWidth = 850;
            CurrentWindowHeight = 650;
        }

        private void TabSelectionChanged(int index)
        {
            // Index 0 shows the main page and 1 the activation page; any other index, such as the
            // 2 used by UnselectTabs, leaves the current page in place.
            switch (index)
            {
                case 0:
                    MainFrameSource = PageFactory.GetMainPageView();
                    break;
                case 1:
                    MainFrameSource = PageFactory.GetActivationPageView();
                    break;
            }
        }

        private void UnselectTabs()
        {
            SelectedTabIndex = 2;
        }

        private void OnStateChanged(WindowState state)
        {
            if (state == WindowState.Maximized)
            {
                MaximizeButtonVisibility = Visibility.Collapsed;
                RestoreButtonVisibility = Visibility.Visible;
            }
            else
            {
                MaximizeButtonVisibility = Visibility.Visible;
                RestoreButtonVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Acts on the Window passed as the command parameter; the maximize, restore and close
        /// handlers below work the same way.
        /// </summary>
        private void OnMinimizeWindowCommand(object paramenter)
        {
            (paramenter as Window).WindowState = WindowState.Minimized;
        }

        private void OnMaximizeWindowCommand(object paramenter)
        {
            (paramenter as Window).WindowState = WindowState.Maximized;
        }

        private void OnRestoreWindowCommand(object paramenter)
        {
            (paramenter as Window).WindowState = WindowState.Normal;
        }

        private void OnCloseWindowCommand(object paramenter)
        {
            (paramenter as Window).Close();
        }
        #endregion

        internal MainWindowViewModel()
        {
            // Subscribing first means any change that AddWaiter reports already reaches
            // OnStaticAllDoneChanged.
            WaiterHelper.CollectionChanged += OnStaticAllDoneChanged;
            WaiterHelper.AddWaiter();

            MinimizeWindowCommand = new DelegateCommand(OnMinimizeWindowCommand);
            MaximizeWindowCommand = new DelegateCommand(OnMaximizeWindowCommand);
            RestoreWindowCommand = new DelegateCommand(OnRestoreWindowCommand);
            CloseWindowCommand = new DelegateCommand(OnCloseWindowCommand);
            DevCommand = new DelegateCommand(OnOpenDevCommand);

            // Loads the main page directly, without going through SelectedTabIndex, so no
            // SelectedTabIndex notification is raised here.
            TabSelectionChanged(0);

            // Started without awaiting, so the constructor returns while setup continues; the
            // waiter added above covers that period.
            WaitAllSetUps();
        }
    }
}
