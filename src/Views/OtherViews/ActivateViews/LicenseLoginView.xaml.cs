/*
 * Code-behind for the license login page, which pushes the PasswordBox's SecurePassword into the
 * view model on every change, since WPF's PasswordBox password cannot be data-bound.
 */
using Soft_Hub.Models.Logger;
using Soft_Hub.ViewModels.OtherViewModels.ActivateViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Soft_Hub.Views.OtherViews.ActivateViews
{
    /// <summary>
    /// Логика взаимодействия для LicenseLoginView.xaml
    /// </summary>
    public partial class LicenseLoginView : Page
    {
        public LicenseLoginView()
        {
            InitializeComponent();
        }
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                // The member is resolved at runtime, so the DataContext must expose a settable
                // SecurePassword property or a RuntimeBinderException is thrown.
                dynamic dynamicDataContext = DataContext;
                dynamicDataContext.SecurePassword = (sender as PasswordBox).SecurePassword;
            }
        }
    }
}
