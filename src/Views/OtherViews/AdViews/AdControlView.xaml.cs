using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Input;
using Soft_Hub.Models.Classes;

namespace Soft_Hub.Views.OtherViews.AdViews
{
    /// <summary>
    /// Логика взаимодействия для AdControlView.xaml
    /// </summary>
    public partial class AdControlView : UserControl
    {
        public AdControlView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A click opens the banner's link in the browser.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(new ProcessStartInfo((DataContext as AdClass).Link));
        }
    }
}
