/*
 * Code-behind for the license row view; the constructor only loads its XAML, with no handlers.
 */
using System.Windows.Controls;

namespace Soft_Hub.Views.OtherViews.ActivateViews
{
    /// <summary>
    /// Логика взаимодействия для LicenseControlView.xaml
    /// </summary>
    public partial class LicenseControlView : UserControl
    {
        public LicenseControlView()
        {
            InitializeComponent();
        }
    }
}
