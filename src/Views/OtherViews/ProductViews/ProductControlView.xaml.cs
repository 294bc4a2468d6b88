/*
 * Forwards mouse enter and leave on a product card to MouseEnterCommand and MouseLeaveCommand of
 * its ProductControlViewModel, keeping hover logic in the view model.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Soft_Hub.ViewModels.OtherViewModels.ProductViewModels;

namespace Soft_Hub.Views.OtherViews.ProductViews
{
    /// <summary>
    /// Логика взаимодействия для ProductControlView.xaml
    /// </summary>
    public partial class ProductControlView : UserControl
    {
        public ProductControlView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The ?. skips the call when DataContext is not a ProductControlViewModel, such as before
        /// it is set.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            (DataContext as ProductControlViewModel)?.MouseEnterCommand.Execute(null);
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            (DataContext as ProductControlViewModel)?.MouseLeaveCommand.Execute(null);
        }
    }
}
