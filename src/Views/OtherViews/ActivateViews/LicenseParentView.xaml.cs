/*
 * Code-behind for the parent-license page, which stops an inner items control from consuming
 * mouse-wheel events and re-raises each one on that control's parent, so the enclosing element
 * receives the scroll.
 */
using Soft_Hub.Classes.EventArgsClasses;
using Soft_Hub.Models.Classes;
using Soft_Hub.ViewModels.OtherViewModels.ActivateViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soft_Hub.Views.OtherViews.ActivateViews
{
    /// <summary>
    /// Логика взаимодействия для LicenseParentView.xaml
    /// </summary>
    public partial class LicenseParentView : Page
    {
        public LicenseParentView()
        {
            InitializeComponent();
        }   
        private void Items_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Marks the original event as handled so the inner control does not act on it,
                // then raises a copy with the same device, timestamp and delta on the parent.
                e.Handled = true;
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }
    }
}
