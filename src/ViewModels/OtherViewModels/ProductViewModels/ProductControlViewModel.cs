/*
 * Drives one product tile in the catalog: it turns the saved settings for one product into the
 * panel visibilities and button states that the view binds to, and runs the install, start,
 * uninstall and update actions. Settings keys are the product name plus the suffix "_folder",
 * "_exec_file" or "_version". The actions read and change these keys, save them, and then call
 * OnSettingsChanged so the tile matches the new state. Install downloads an archive into a chosen
 * folder and extracts it. Update clears that folder and reruns install without asking for a folder
 * again.
 */
using Soft_Hub.Models.Classes;
using Soft_Hub.Models.Helpers;
using Soft_Hub.Models.Logger;
using Soft_Hub.Models.OtherModels;
using Soft_Hub.Models.Settings;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MessageBox = System.Windows.MessageBox;

namespace Soft_Hub.ViewModels.OtherViewModels.ProductViewModels
{
    /// <summary>
    /// One instance per product. Every setter below raises OnPropertyChanged with a literal
    /// property name and no equality check, so renaming a property means changing its string too,
    /// and each assignment notifies even if the value is unchanged.
    /// </summary>
    class ProductControlViewModel : BaseViewModel
    {
        #region Свойства

        private BitmapImage logoImage;
        public BitmapImage LogoImage
        {
            get { return logoImage; }
            set
            {
                logoImage = value;
                OnPropertyChanged("LogoImage");
            }
        }


        private ProductClass currentProductClass;
        public ProductClass CurrentProductClass
        {
            get { return currentProductClass; }
            set
            {
                currentProductClass = value;
                OnPropertyChanged("CurrentProductClass");
            }
        }

        /// <summary>
        /// Target value for the first storyboard. OnMouseEnter sets it to 1 and OnMouseLeave sets
        /// it to 0, and the second storyboard gets the opposite value.
        /// </summary>
        private int storyboardFirstTo;
        public int StoryboardFirstTo
        {
            get { return storyboardFirstTo; }
            set
            {
                storyboardFirstTo = value;
                OnPropertyChanged("StoryboardFirstTo");
            }
        }

        /// <summary>
        /// Set to true on every hover change and never reset here. Because the setter does not
        /// compare values, each assignment still raises a change notification that can restart the
        /// animation.
        /// </summary>
        private bool storyboardFirstStartAnimation;
        public bool StoryboardFirstStartAnimation
        {
            get { return storyboardFirstStartAnimation; }
            set
            {
                storyboardFirstStartAnimation = value;
                OnPropertyChanged("StoryboardFirstStartAnimation");
            }
        }

        private int storyboardSecondTo;
        public int StoryboardSecondTo
        {
            get { return storyboardSecondTo; }
            set
            {
                storyboardSecondTo = value;
                OnPropertyChanged("StoryboardSecondTo");
            }
        }

        private bool storyboardSecondStartAnimation;
        public bool StoryboardSecondStartAnimation
        {
            get { return storyboardSecondStartAnimation; }
            set
            {
                storyboardSecondStartAnimation = value;
                OnPropertyChanged("StoryboardSecondStartAnimation");
            }
        }

        /// <summary>
        /// Exactly one of the two boards accepts hit tests at a time: the one whose storyboard is
        /// moving to 1.
        /// </summary>
        private bool firstBoardHitTestVisibility;
        public bool FirstBoardHitTestVisibility
        {
            get { return firstBoardHitTestVisibility; }
            set 
            {
                firstBoardHitTestVisibility = value;
                OnPropertyChanged("FirstBoardHitTestVisibility");
            }
        }

        private bool secondBoardHitTestVisibility;
        public bool SecondBoardHitTestVisibility
        {
            get { return secondBoardHitTestVisibility; }
            set
            {
                secondBoardHitTestVisibility = value;
                OnPropertyChanged("SecondBoardHitTestVisibility");
            }
        }

        /// <summary>
        /// OnSettingsChanged shows either the store panel or the installed panel, never both. This
        /// progress panel is shown only while InstallAppAsync runs.
        /// </summary>
        private Visibility progressBarSPVisibility;
        public Visibility ProgressBarSPVisibility
        {
            get { return progressBarSPVisibility; }
            set 
            {
                progressBarSPVisibility = value;
                OnPropertyChanged("ProgressBarSPVisibility");
            }
        }

        private Visibility installedAppSPVisibility;
        public Visibility InstalledAppSPVisibility
        {
            get { return installedAppSPVisibility; }
            set 
            {
                installedAppSPVisibility = value;
                OnPropertyChanged("InstalledAppSPVisibility");
            }
        }

        private Visibility storeAppSPVisibility;
        public Visibility StoreAppSPVisibility
        {
            get { return storeAppSPVisibility; }
            set 
            {
                storeAppSPVisibility = value;
                OnPropertyChanged("StoreAppSPVisibility");
            }
        }

        /// <summary>
        /// Enabled flags for the four action buttons. OnSettingsChanged sets them from the stored
        /// exec path and version, and the update path clears two of them while it works.
        /// </summary>
        private bool updateButtonEnabled;
        public bool UpdateButtonEnabled
        {
            get { return updateButtonEnabled; }
            set 
            {
                updateButtonEnabled = value;
                OnPropertyChanged("UpdateButtonEnabled");
            }
        }

        private bool startButtonEnabled;
        public bool StartButtonEnabled
        {
            get { return startButtonEnabled; }
            set 
            {
                startButtonEnabled = value;
                OnPropertyChanged("StartButtonEnabled");
            }
        }

        private bool installButtonEnabled;
        public bool InstallButtonEnabled
        {
            get { return installButtonEnabled; }
            set 
            {
                installButtonEnabled = value;
                OnPropertyChanged("InstallButtonEnabled");
            }
        }

        private bool uninstallButtonEnabled;
        public bool UninstallButtonEnabled
        {
            get { return uninstallButtonEnabled; }
            set 
            {
                uninstallButtonEnabled = value;
                OnPropertyChanged("UninstallButtonEnabled");
            }
        }

        /// <summary>
        /// Percentage from 0 to 100, fed by the download progress events. ProgressBarText shows "~"
        /// instead of a number before the download starts and while the archive is being extracted.
        /// </summary>
        private int progressBarValue;
        public int ProgressBarValue
        {
            get { return progressBarValue; }
            set
            {
                progressBarValue = value;
                OnPropertyChanged("ProgressBarValue");
            }
        }

        private string progressBarText;
        public string ProgressBarText
        {
            get { return progressBarText; }
            set 
            {
                progressBarText = value;
                OnPropertyChanged("ProgressBarText");
            }
        }

        #endregion

        #region Команды

        public ICommand MouseEnterCommand { get; }
        public ICommand MouseLeaveCommand { get; }
        public ICommand InstallAppCommand { get; }
        public ICommand StartAppCommand { get; }
        public ICommand UninstallAppCommand { get; }
        public ICommand UpdateAppCommand { get; }

        #endregion

        #region Команды логика

        /// <summary>
        /// Hovered state: the first board becomes visible and clickable, and the second board fades
        /// out.
        /// </summary>
        private void OnMouseEnter(object parameter)
        {
            FirstBoardHitTestVisibility = true;
            SecondBoardHitTestVisibility = false;
            StoryboardFirstTo = 1;
            StoryboardSecondTo = 0;
            StoryboardFirstStartAnimation = true;
            StoryboardSecondStartAnimation = true;
        }
        private void OnMouseLeave(object parameter)
        {
            FirstBoardHitTestVisibility = false;
            SecondBoardHitTestVisibility = true;
            StoryboardFirstTo = 0;
            StoryboardSecondTo = 1;
            StoryboardFirstStartAnimation = true;
            StoryboardSecondStartAnimation = true;
        }
        /// <summary>
        /// Command handler for the install button. Passing false means the user is asked to pick a
        /// folder first.
        /// </summary>
        private async void OnInstallApp(object paramter)
        {
            await InstallAppAsync(false);
        }
        /// <summary>
        /// With alreadyExists true (the update path), the "_folder" key must already hold the
        /// target folder, so no dialog is shown. Without an internet connection the method does
        /// nothing and shows no message.
        /// </summary>
        private async Task InstallAppAsync(bool alreadyExists)
        {
            if (GlobalInfoHolder.HasInternetConnection)
            {
                string productName = CurrentProductClass.Name;
                if (!alreadyExists)
                {
                    // Products with Installable equal to 1 are refused with a message, and nothing
                    // in the settings or UI is changed.
                    if(CurrentProductClass.Installable == 1)
                    {
                        MessageBox.Show("Нельзя выбрать папку установки у приложений, которые устанавливаются с помощью установщика Windows", "Выбор папки");
                        return;
                    }

                    System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                    // The saved folder already ends with the product name, so the dialog opens at
                    // its parent. For example, a saved "D:\Apps\Foo" opens at "D:\Apps", and
                    // choosing that folder gives "D:\Apps\Foo" again.
                    string savedFolder = (string)SettingsHelper.CurrentSettings[productName + "_folder"];
                    if (!string.IsNullOrEmpty(savedFolder))
                        fbd.SelectedPath = Path.GetDirectoryName(savedFolder);
                    if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string installPath = fbd.SelectedPath;
                        installPath += "\\" + productName;
                        Directory.CreateDirectory(installPath);
                        // ExecPath is appended with no separator added, for example "D:\Apps\Foo"
                        // + "\bin\foo.exe". The exec key is saved here, before any file exists at
                        // that path.
                        SettingsHelper.CurrentSettings[productName + "_folder"] = installPath;
                        SettingsHelper.CurrentSettings[productName + "_exec_file"] = installPath + CurrentProductClass.ExecPath;
                        SettingsHelper.SaveSettings();
                    }
                    else
                        return;
                }
                // Both branches read the folder back from settings, so the update path and a new
                // install use the same value.
                string installFolder = (string)SettingsHelper.CurrentSettings[productName + "_folder"];

                ProgressBarSPVisibility = Visibility.Visible;
                InstallButtonEnabled = false;
                ProgressBarText = "~";
                ProgressBarValue = 0;
                // The progress panel is shown and the install button disabled for one second
                // before the download begins.
                await Task.Delay(1000);
                DownloadHelper downloader = new DownloadHelper();
                // The handler copies the percentage to both the bar and its label on every
                // progress event.
                downloader.DownloadProgressChanged += (object sender, DownloadProgressChangedEventArgs args) =>
                {
                    ProgressBarText = args.ProgressPercentage.ToString();
                    ProgressBarValue = args.ProgressPercentage;
                };
                try
                {
                    // The archive always gets the same fixed name inside the install folder.
                    // UnRarFileAsync is given that name with a leading backslash, matching how it
                    // is joined to the folder path.
                    await downloader.InstallAppAsync(CurrentProductClass.DownloadLink, installFolder + "\\downloadedFromSoftHub.rar");
                    ProgressBarText = "~";
                    ProgressBarValue = 100;
                    await CommonHelper.UnRarFileAsync(installFolder, "\\downloadedFromSoftHub.rar");
                }
                catch (Exception e)
                {
                    // Writes two log entries, the context line and then the full exception.
                    // OnSettingsChanged then finds no exec file on disk even though the key was
                    // saved earlier, so the store panel and install button come back.
                    InsideLoggerHolder.NewLogText = $"Exception while installing {productName}:";
                    InsideLoggerHolder.NewLogText = $"{e}";
                    MessageBox.Show("Не удалось установить программу", "Установка");
                    OnSettingsChanged(null, EventArgs.Empty);
                    return;
                }
                ProgressBarSPVisibility = Visibility.Collapsed;

                // The version and exec path are recorded only after download and extraction both
                // succeed. This is what lets OnSettingsChanged compare the stored version with
                // LatestVersion.
                SettingsHelper.CurrentSettings[productName + "_version"] = CurrentProductClass.LatestVersion;
                SettingsHelper.CurrentSettings[productName + "_exec_file"] = installFolder + CurrentProductClass.ExecPath;
                SettingsHelper.SaveSettings();

                OnSettingsChanged(null, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Does nothing unless an exec path is stored and the file exists. The running check
        /// matches any process with ProcessName, not only one started from this folder.
        /// </summary>
        private void StartApp(object parameter)
        {
            string productName = CurrentProductClass.Name;
            string productExecPath = (string)SettingsHelper.CurrentSettings[productName + "_exec_file"];
            if (!string.IsNullOrEmpty(productExecPath) && File.Exists(productExecPath))
            {
                Process[] processes = Process.GetProcessesByName(CurrentProductClass.ProcessName);
                if (processes.Length > 0)
                {
                    MessageBox.Show("Приложение уже запущено");
                }
                else
                {
                    // The working directory is the exe's own folder. Output and error are
                    // redirected and read asynchronously with no handlers attached, so the lines
                    // are thrown away while the pipes keep draining.
                    ProcessStartInfo startInfo = new ProcessStartInfo
                    {
                        FileName = productExecPath,
                        ErrorDialog = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        WorkingDirectory = Path.GetDirectoryName(productExecPath),
                    };
                    Process process = Process.Start(startInfo);
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                }
            }
        }
        /// <summary>
        /// Products with Installable equal to 1 are refused. Otherwise deletion runs only if an
        /// exec path is stored and the user confirms.
        /// </summary>
        private void UninstallApp(object parameter)
        {
            string productName = CurrentProductClass.Name;
            if (CurrentProductClass.Installable == 1)
            {
                MessageBox.Show("Удаление этой программы через Soft Hub пока не доступно, вы можете удалить ее через \"Установка и удаление программ\" в настройках Windows", "Удаление");
                return;
            }
            string productPath = (string)SettingsHelper.CurrentSettings[productName + "_folder"];
            string productExecPath = (string)SettingsHelper.CurrentSettings[productName + "_exec_file"];
            if (!string.IsNullOrEmpty(productExecPath))
                if (MessageBox.Show("Вы действительно хотите удалить программу?", "Удаление", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    try
                    {
                        // If deletion throws, the error is logged and shown, and the method
                        // returns before any setting is cleared or saved.
                        CommonHelper.DeleteEverythingUnderDirectory(productPath);
                    }
                    catch (Exception e)
                    {
                        InsideLoggerHolder.NewLogText = $"Exception while uninstalling {productName}:";
                        InsideLoggerHolder.NewLogText = $"{e}";
                        MessageBox.Show("Не удалось удалить программу, возможно, она запущена", "Удаление");
                        return;
                    }
                    // The "_folder" key is kept, so a later install dialog opens at its parent
                    // folder. Clearing the exec key makes OnSettingsChanged show the store panel.
                    SettingsHelper.CurrentSettings[productName + "_version"] = null;
                    SettingsHelper.CurrentSettings[productName + "_exec_file"] = null;
                    OnSettingsChanged(null, EventArgs.Empty);
                }
            // Settings are saved on every path that gets this far, including when the user answers
            // No.
            SettingsHelper.SaveSettings();
        }
        private async void OnUpdateApp(object paramter)
        {
            await UpdateAppAsync();
        }
        /// <summary>
        /// Runs only with an internet connection and only for products whose Installable is not 1.
        /// Uninstall and update are disabled while it works, and OnSettingsChanged turns uninstall
        /// back on at the end.
        /// </summary>
        private async Task UpdateAppAsync()
        {
            if (GlobalInfoHolder.HasInternetConnection)
            {
                string productName = CurrentProductClass.Name;
                if (CurrentProductClass.Installable == 1)
                {
                    MessageBox.Show("Приложения, установленные с помощью установщика Windows, не могут быть обновлены через Soft Hub", "Обновление");
                    return;
                }
                string productPath = (string)SettingsHelper.CurrentSettings[productName + "_folder"];
                string productExecPath = (string)SettingsHelper.CurrentSettings[productName + "_exec_file"];
                UninstallButtonEnabled = false;
                UpdateButtonEnabled = false;
                if (!string.IsNullOrEmpty(productExecPath))
                {
                    try
                    {
                        // Runs only when an exec path is stored. On failure the error is logged
                        // and shown, and OnSettingsChanged restores the buttons.
                        CommonHelper.DeleteEverythingUnderDirectory(productPath);
                    }
                    catch (Exception e)
                    {
                        InsideLoggerHolder.NewLogText = $"Exception while updating {productName}:";
                        InsideLoggerHolder.NewLogText = $"{e}";
                        MessageBox.Show("Не удалось обновить программу, возможно, она запущена", "Обновление");
                        OnSettingsChanged(null, EventArgs.Empty);
                        return;
                    }
                    // Makes sure the folder exists before the download writes its archive there.
                    // InstallAppAsync(true) then reuses the stored "_folder" value without a
                    // dialog.
                    Directory.CreateDirectory(productPath);
                    await InstallAppAsync(true);
                    SettingsHelper.CurrentSettings[productName + "_version"] = CurrentProductClass.LatestVersion;
                }
                OnSettingsChanged(null, EventArgs.Empty);
                SettingsHelper.SaveSettings();
            }
        }

        #endregion

        /// <summary>
        /// The order matters. CurrentProductClass must be set before OnSettingsChanged, which reads
        /// its Name. The first refresh is skipped while settings are still null, and the
        /// subscription covers later loads. OnMouseLeave(null) puts the tile in its resting,
        /// unhovered state.
        /// </summary>
        internal ProductControlViewModel(ProductClass product)
        {
            MouseEnterCommand = new DelegateCommand(OnMouseEnter);
            MouseLeaveCommand = new DelegateCommand(OnMouseLeave);
            InstallAppCommand = new DelegateCommand(OnInstallApp);
            StartAppCommand = new DelegateCommand(StartApp);
            UninstallAppCommand = new DelegateCommand(UninstallApp);
            UpdateAppCommand = new DelegateCommand(OnUpdateApp);

            CurrentProductClass = product;
            if (SettingsHelper.CurrentSettings != null)
                OnSettingsChanged(null, EventArgs.Empty);
            SettingsHelper.SettingsChanged += OnSettingsChanged;

            OnMouseLeave(null);
            SetImage();
        }
        /// <summary>
        /// Fire-and-forget logo load. The waiter is added before the await and removed after it, so
        /// the waiter count stays raised until the image arrives.
        /// </summary>
        private async void SetImage()
        {
            WaiterHelper.AddWaiter();
            LogoImage = await currentProductClass.GetImage();
            WaiterHelper.RemoveWaiter();
        }

        /// <summary>
        /// A product counts as installed only when its stored exec path points to a file that
        /// exists. Uninstall is re-enabled on every call.
        /// </summary>
        private void OnSettingsChanged(object sender, EventArgs args)
        {
            string productExecPath = (string)SettingsHelper.CurrentSettings[CurrentProductClass.Name + "_exec_file"];
            UninstallButtonEnabled = true;
            if (!string.IsNullOrEmpty(productExecPath) && File.Exists(productExecPath))
            {
                StoreAppSPVisibility = Visibility.Collapsed;
                InstalledAppSPVisibility = Visibility.Visible;
                ProgressBarSPVisibility = Visibility.Collapsed;

                string productVersion = (string)SettingsHelper.CurrentSettings[CurrentProductClass.Name + "_version"];
                // With no stored version, the update and start buttons keep their previous values.
                // For example, LatestVersion "1.2" and a stored "1.1" enable update and disable
                // start, while equal strings do the reverse.
                if (!string.IsNullOrEmpty(productVersion))
                {
                    if (CurrentProductClass.LatestVersion != productVersion)
                    {
                        UpdateButtonEnabled = true;
                        StartButtonEnabled = false;
                    }
                    else
                    {
                        UpdateButtonEnabled = false;
                        StartButtonEnabled = true;
                    }
                }
            }
            else
            {
                // Only install is enabled here. The update and start flags are left as they were,
                // because their panel is collapsed.
                InstallButtonEnabled = true;

                StoreAppSPVisibility = Visibility.Visible;
                InstalledAppSPVisibility = Visibility.Collapsed;
                ProgressBarSPVisibility = Visibility.Collapsed;
            }
        }
    }
}
