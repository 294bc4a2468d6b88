/*
 * Code-behind for the licenses-page product card; the constructor only loads its XAML and handles
 * no events.
 */
using System.Windows.Controls;

namespace Soft_Hub.Views.OtherViews.ActivateViews
{
    /// <summary>
    /// Логика взаимодействия для ActivateControlView.xaml
    /// </summary>
    public partial class ActivateControlView : UserControl
    {
        public ActivateControlView()
        {
            InitializeComponent();
        }
    }
}
