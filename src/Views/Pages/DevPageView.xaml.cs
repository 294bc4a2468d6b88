using System.Windows.Controls;

namespace Soft_Hub.Views.Pages
{
    /// <summary>
    /// Логика взаимодействия для DevPageView.xaml
    /// </summary>
    public partial class DevPageView : Page
    {
        public DevPageView()
        {
            InitializeComponent();
        }
    }
}
