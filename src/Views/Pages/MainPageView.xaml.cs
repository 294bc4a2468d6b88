using System.Windows.Controls;

namespace Soft_Hub.Views.Pages
{
    /// <summary>
    /// Логика взаимодействия для MainPageView.xaml
    /// </summary>
    public partial class MainPageView : Page
    {
        public MainPageView()
        {
            InitializeComponent();
        }
    }
}
