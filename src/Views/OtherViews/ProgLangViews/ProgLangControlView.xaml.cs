/*
 * Forwards mouse enter and leave on a language card to MouseEnterCommand and MouseLeaveCommand of
 * its ProgLangControlViewModel, keeping hover logic in the view model.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Soft_Hub.ViewModels.OtherViewModels.ProgLangViewModels;

namespace Soft_Hub.Views.OtherViews.ProgLangViews
{
    /// <summary>
    /// Логика взаимодействия для ProgLangControlView.xaml
    /// </summary>
    public partial class ProgLangControlView : UserControl
    {
        public ProgLangControlView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The ?. skips the call when DataContext is not a ProgLangControlViewModel, such as before
        /// it is set.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            (DataContext as ProgLangControlViewModel)?.MouseEnterCommand.Execute(null);
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            (DataContext as ProgLangControlViewModel)?.MouseLeaveCommand.Execute(null);
        }
    }
}
