/*
 * Code-behind for the list of setting groups. It keeps mouse-wheel scrolling working when the
 * pointer is over the list.
 */
using System.Windows;
using System.Windows.Controls;

using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for NotificationSettingsView.xaml
    /// </summary>
    [NonLocalized]
    internal partial class NotificationSettingsView : UserControl
    {
        public NotificationSettingsView()
        {
            InitializeComponent();
            // Passing true subscribes even to wheel events already marked handled by the list's
            // own scrolling.
            this.lvSettingGroups.AddHandler(Control.MouseWheelEvent, new RoutedEventHandler(OnMouseWheel), true);
        }

        void OnMouseWheel(object sender, RoutedEventArgs e)
        {
            // Clearing the flag lets ancestor handlers registered the usual way still receive the
            // wheel event.
            e.Handled = false;
        }
    }
}
