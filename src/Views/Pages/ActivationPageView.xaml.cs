using System.Windows.Controls;

namespace Soft_Hub.Views.Pages
{
    /// <summary>
    /// Логика взаимодействия для ActivationPageView.xaml
    /// </summary>
    public partial class ActivationPageView : Page
    {
        public ActivationPageView()
        {
            InitializeComponent();
        }
    }
}
