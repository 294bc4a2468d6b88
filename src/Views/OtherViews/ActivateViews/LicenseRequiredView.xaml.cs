/*
 * Code-behind for the license-required page; it only loads its XAML, and the caller assigns the
 * DataContext.
 */
using Soft_Hub.Models.Classes;
using Soft_Hub.ViewModels.OtherViewModels.ActivateViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Soft_Hub.Views.OtherViews.ActivateViews
{
    /// <summary>
    /// Логика взаимодействия для LicenseRequiredView.xaml
    /// </summary>
    public partial class LicenseRequiredView : Page
    {
        public LicenseRequiredView()
        {
            InitializeComponent();
        }
    }
}
