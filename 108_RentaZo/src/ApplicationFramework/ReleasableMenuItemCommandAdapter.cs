using System;
using System.Windows.Controls;
using System.Windows;
using RentaZo.Controls.WPF.Dashboard;

namespace RentaZo.ApplicationFramework.Legacy
{
    public class ReleasableMenuItemCommandAdapter : CommandAdapter
    {
        private ReleaseableMenuItem menuItem;

        /// <summary>
        /// Protected so callers go through Connect; the Click and Releasing subscriptions are what
        /// keep the instance alive.
        /// </summary>
        protected ReleasableMenuItemCommandAdapter(ReleaseableMenuItem menuItem, Command command)
            : base(command)
        {
            this.menuItem = menuItem;
            menuItem.Click += handleUIEvent;
            menuItem.Releasing += menuItem_Releasing;
        }

        /// <summary>
        /// Add this command adapter to the menu item.
        /// </summary>
        /// <param name="menuItem"></param>
        /// <param name="command"></param>
        public static void Connect(ReleaseableMenuItem menuItem, Command command)
        {
            // The instance is not stored; the menu item's event handlers hold it until the item is
            // released.
            new ReleasableMenuItemCommandAdapter(menuItem, command);
        }

        /// <summary>
        /// Change the "checked" status of the GUI control bound to the command.
        /// </summary>
        protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e)
        {
            menuItem.IsChecked = e.IsChecked;
        }

        /// <summary>
        /// Change the "enabled" status of the GUI control bound to the command.
        /// </summary>
        protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
        {
            menuItem.IsEnabled = e.IsEnabled;
        }

        /// <summary>
        /// Change the "hidden" status of the GUI control bound to the command.
        /// </summary>
        protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
        {
            menuItem.Visibility = e.IsHidden ? Visibility.Collapsed : Visibility.Visible;
        }

        protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKeyText)
        {
            var headerText = menuItem.Header as string;
            if (headerText == null) return;        // Not null for separator.

            // Cuts off earlier shortcut text after the tab so repeated changes replace it instead
            // of appending, e.g. "Copy\tCtrl+C" becomes "Copy\tCtrl+Shift+C".
            var tabPos = headerText.IndexOf('\t');
            if (tabPos != -1)
                headerText = headerText.Substring(0, tabPos);
            menuItem.Header = headerText + "\t" + shortcutKeyText;
        }

        /// <summary>
        /// Assigned to the click event of the control  
        /// </summary>
        private void handleUIEvent(object sender, RoutedEventArgs e)
        {
            command.Execute();
        }

        /// <summary>
        /// Detaches the click handler and the command subscription so a released item no longer
        /// runs the command or receives its state changes.
        /// </summary>
        private void menuItem_Releasing()
        {
            menuItem.Click -= handleUIEvent;
            Unsubscribe();
        }
    }
}
