/*
 * View model for a developer page that hides the log box and shows a key entry panel until
 * ServerModel.CheckDevKeyAsync accepts the entered key, then swaps the two. At construction it
 * subscribes to InsideLoggerHolder.PropertyChanged and writes two log lines: a page-loaded note
 * and the executing assembly's version. Each change to the log copies the holder's full LogText
 * into the bound text box.
 */
using Soft_Hub.Models.Logger;
using Soft_Hub.Models.PageModels;
using Soft_Hub.Models.WebModels;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Soft_Hub.ViewModels
{
    class DevPageViewModel : BaseViewModel
    {
        //  Visibilities
        private Visibility logTextBoxVisibility;
        public Visibility LogTextBoxVisibility
        {
            get { return logTextBoxVisibility; }
            set { logTextBoxVisibility = value; OnPropertyChanged("LogTextBoxVisibility"); }
        }
        private Visibility enterPanelVisibility;
        public Visibility EnterPanelVisibility
        {
            get { return enterPanelVisibility; }
            set { enterPanelVisibility = value; OnPropertyChanged("EnterPanelVisibility"); }
        }
        //  Use for services
        private string secureKeyValue;
        public string SecureKeyValue
        {
            get { return secureKeyValue; }
            set { secureKeyValue = value; OnPropertyChanged("SecureKeyValue"); }
        }
        private string logTextBoxText;
        public string LogTextBoxText
        {
            get { return logTextBoxText; }
            set { logTextBoxText = value; OnPropertyChanged("LogTextBoxText"); }
        }
        //  Buttons
        public ICommand EnterClick { get; }
        //  Event handilng
        private async void OnEnterClick(object parameter)
        {
            // A null key counts as a failure without calling the server; any other value is sent
            // for checking.
            bool IsConnected = SecureKeyValue != null;
            if (IsConnected) IsConnected = await ServerModel.CheckDevKeyAsync(SecureKeyValue);
            if (IsConnected)
            {
                LogTextBoxVisibility = Visibility.Visible;
                EnterPanelVisibility = Visibility.Collapsed;
                return;
            }

            // Reached only when the key is null or the server rejects it; both panels keep their
            // visibility.
            MessageBoxFactory.Show("Неверный ключ доступа");
        }
        internal DevPageViewModel()
        {
            EnterClick = new DelegateCommand(OnEnterClick);
            LogTextBoxVisibility = Visibility.Collapsed;
            EnterPanelVisibility = Visibility.Visible;
            // Runs after the visibilities are set, so the log lines it writes land in the
            // still-hidden log box.
            SetUpProgram();
        }
        internal void SetUpProgram()
        {
            // The handler is attached before the two lines are written, so both reach
            // LogTextBoxText.
            InsideLoggerHolder.PropertyChanged += OnLoggerTextChanged;
            InsideLoggerHolder.NewLogText = "Dev page loaded";
            InsideLoggerHolder.NewLogText = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        /// <summary>
        /// Copies the whole accumulated log each time rather than appending only the newest line.
        /// </summary>
        private void OnLoggerTextChanged(object sender, EventArgs args)
        {
            LogTextBoxText = InsideLoggerHolder.LogText;
        }
    }
}
