/*
 * Serves the window header: its five commands only raise plain events, so whoever subscribes
 * decides what minimize, maximize, restore, close and opening the dev page do. It decides between
 * the maximize and restore buttons by listening to the parent MainWindowViewModel's
 * WindowStateChanged event. It shows a progress bar until DisableProgressBar swaps it for the done
 * marker, and SetUpProgram fetches the logo only when GlobalInfoHolder reports a connection.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using NetSparkleUpdater;
using NetSparkleUpdater.UI.WPF;
using Soft_Hub.EventArgsClasses.Classes;
using Soft_Hub.Models.OtherModels;
using Soft_Hub.Models.WebModels;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;

namespace Soft_Hub.ViewModels.OtherViewModels
{
    internal class WindowHeaderViewModel : BaseViewModel
    {
        #region EventHandlers
        internal event EventHandler MinimizeWindow;
        internal event EventHandler MaximizeWindow;
        internal event EventHandler RestoreWindow;
        internal event EventHandler CloseWindow;
        internal event EventHandler OpenDevPage;
        #endregion

        #region Props
        /// <summary>
        /// Set from the constructor, where it must not be null because its WindowStateChanged event
        /// is subscribed right away.
        /// </summary>
        internal MainWindowViewModel ParentViewModel { get; set; }

        public BitmapImage LogoImage
        {
            get { return logoImage; }
            set
            {
                logoImage = value;
                OnPropertyChanged(nameof(LogoImage));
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
        #endregion

        #region ICommands
        public ICommand MinimizeWindowCommand { get; }
        public ICommand MaximizeWindowCommand { get; }
        public ICommand RestoreWindowCommand { get; }
        public ICommand CloseWindowCommand { get; }
        public ICommand OpenDevPageCommand { get; }
        #endregion

        BitmapImage logoImage;

        Visibility progressBarVisibility;
        Visibility checkAllDoneVisibility;

        Visibility maximizeButtonVisibility;
        Visibility restoreButtonVisibility;

        #region Methods
        private void OnMinimizeWindow(object parameter)
        {
            // Each command only raises its event; with no subscriber the null-conditional call
            // does nothing.
            MinimizeWindow?.Invoke(this, EventArgs.Empty);
        }

        private void OnMaximizeWindow(object parameter)
        {
            MaximizeWindow?.Invoke(this, EventArgs.Empty);
        }

        private void OnRestoreWindow(object parameter)
        {
            RestoreWindow?.Invoke(this, EventArgs.Empty);
        }

        private void OnCloseWindow(object parameter)
        {
            CloseWindow?.Invoke(this, EventArgs.Empty);
        }

        private void OnOpenDevPage(object parameter)
        {
            OpenDevPage?.Invoke(this, EventArgs.Empty);
        }

        private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs args)
        {
            // Maximized shows the restore button; every other state, including Minimized, shows
            // the maximize button.
            if (args.Parameter == WindowState.Maximized)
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
        #endregion

        /// <summary>Creates a new instance of the <see cref="WindowHeaderViewModel"/> class.</summary>
        /// <param name="parentViewModel">The <see cref="MainWindowViewModel"/> that owns the class.</param>
        internal WindowHeaderViewModel(MainWindowViewModel parentViewModel)
        {
            ParentViewModel = parentViewModel;

            MinimizeWindowCommand = new DelegateCommand(OnMinimizeWindow);
            MaximizeWindowCommand = new DelegateCommand(OnMaximizeWindow);
            RestoreWindowCommand = new DelegateCommand(OnRestoreWindow);
            CloseWindowCommand = new DelegateCommand(OnCloseWindow);
            OpenDevPageCommand = new DelegateCommand(OnOpenDevPage);

            // The initial state matches a normal window and an unfinished setup: maximize and
            // progress bar visible, restore and done marker hidden.
            MaximizeButtonVisibility = Visibility.Visible;
            RestoreButtonVisibility = Visibility.Collapsed;

            ProgressBarVisibility = Visibility.Visible;
            CheckAllDoneVisibility = Visibility.Collapsed;

            // While this subscription exists, the parent's event holds a reference to this
            // instance, keeping it reachable as long as the parent is.
            ParentViewModel.WindowStateChanged += OnWindowStateChanged;
        }

        /// <summary>
        /// Returns a Task so callers can await the download; when offline it completes without
        /// changing LogoImage.
        /// </summary>
        internal async Task SetUpProgram()
        {
            if (GlobalInfoHolder.HasInternetConnection)
            {
                // The logo address is the DownloadsPath connection string, used as a base URL,
                // plus the logo's path.
                LogoImage = await WebHelper.DownloadImageAsync(System.Configuration.ConfigurationManager.ConnectionStrings["DownloadsPath"].ConnectionString + "/Images/SoftHub/logo.png");
            }
        }

        internal void DisableProgressBar()
        {
            // One-way switch: nothing in this class turns the progress bar back on.
            ProgressBarVisibility = Visibility.Collapsed;
            CheckAllDoneVisibility = Visibility.Visible;
        }
    }
}
