/*
 * Makes checkable items of a ContextMenu behave like radio buttons: items that share a GroupName
 * under the same menu uncheck one another. Setting GroupName records the item in a static per-menu
 * table and subscribes to its Checked event. Checking an item then clears and re-enables its group
 * peers, and disables the checked item itself when UncheckableItem is true. The table keeps strong
 * references to menus and items until ClearAttached removes them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    public class MenuItemHelper : DependencyObject
    {
        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.RegisterAttached("GroupName", typeof(string), typeof(MenuItemHelper), new PropertyMetadata(string.Empty, onGroupNameChanged));

        private static readonly Dictionary<ContextMenu, Dictionary<MenuItem, string>> contextMenuGroups = new Dictionary<ContextMenu, Dictionary<MenuItem, string>>();

        public static string GetGroupName(MenuItem element)
        {
            return element.GetValue(GroupNameProperty).ToString();
        }

        public static void SetGroupName(MenuItem element, string value)
        {
            element.SetValue(GroupNameProperty, value);
        }

        private static void onGroupNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MenuItem element = d as MenuItem;
            if (element != null)
            {
                // An item is registered only if its direct Parent is a ContextMenu when GroupName
                // changes. An item in a submenu, or one whose GroupName is set before it has a
                // parent, joins no group.
                ContextMenu parentContextMenu = element.Parent as ContextMenu;

                if (parentContextMenu == null)
                    return;

                if (!contextMenuGroups.ContainsKey(parentContextMenu))
                {
                    contextMenuGroups[parentContextMenu] = new Dictionary<MenuItem, string>();
                }

                Dictionary<MenuItem, string> elementsToGroupName = contextMenuGroups[parentContextMenu];

                // ToString is called on both values, so GroupName must not be set to null.
                string newValue = e.NewValue.ToString();
                string oldValue = e.OldValue.ToString();


                if (string.IsNullOrEmpty(newValue))
                {
                    removeCheckboxFromGroup(elementsToGroupName, element);
                    return;
                }

                // When the name changes, the old entry and handler are dropped first, so Add does
                // not meet an existing key and the handler is not subscribed twice.
                if (newValue != oldValue)
                {
                    if (!string.IsNullOrEmpty(oldValue))
                    {
                        removeCheckboxFromGroup(elementsToGroupName, element);
                    }
                    elementsToGroupName.Add(element, e.NewValue.ToString());
                    element.Checked += onMenuItemChecked;
                }
            }
        }

        private static void onMenuItemChecked(object sender, RoutedEventArgs e)
        {
            MenuItem current = e.OriginalSource as MenuItem;

            ContextMenu parentContextMenu = current.Parent as ContextMenu;

            if (parentContextMenu == null)
                return;

            // An UncheckableItem is disabled once checked so it cannot be clicked off; only
            // checking a peer in its group re-enables it.
            if (GetUncheckableItem(current))
            {
                current.IsEnabled = false;
            }

            Dictionary<MenuItem, string> elementsToGroupName = contextMenuGroups[parentContextMenu];

            if (elementsToGroupName == null) { return; }

            // For example, if items A, B and C share the group "Sort", checking B unchecks and
            // enables A and C, while items in other groups are untouched. Setting IsChecked to
            // false raises Unchecked, not Checked, so this loop does not re-enter the handler.
            foreach (KeyValuePair<MenuItem, string> element in elementsToGroupName)
            {
                if (element.Key != current && element.Value == GetGroupName(current))
                {
                    element.Key.IsChecked = false;
                    element.Key.IsEnabled = true;
                }
            }
        }

        private static void removeCheckboxFromGroup(Dictionary<MenuItem, string> elementsToGroupName, MenuItem menuItem)
        {
            elementsToGroupName.Remove(menuItem);
            menuItem.Checked -= onMenuItemChecked;
        }

        /// <summary>Detaches the items of every menu (120's dashboard functions view model on clean-up).</summary>
        public static void ClearAttached()
        {
            // The keys are copied first because ClearAttached(menu) removes each menu from the
            // table during the loop.
            foreach (var contextMenu in contextMenuGroups.Keys.ToList())
                ClearAttached(contextMenu);
        }

        public static void ClearAttached(ContextMenu parentContextMenu)
        {
            Dictionary<MenuItem, string> elementsToGroupName;
            if (!contextMenuGroups.TryGetValue(parentContextMenu, out elementsToGroupName) || elementsToGroupName == null)
                return;
            // Each entry is removed here before GroupName is set to empty, so the loop ends even
            // when onGroupNameChanged no longer sees the menu as the item's parent.
            while (elementsToGroupName.Count > 0)
            {
                var item = elementsToGroupName.First().Key;
                removeCheckboxFromGroup(elementsToGroupName, item);
                // Resetting GroupName triggers onGroupNameChanged with an empty value, and
                // removing an item and handler that are already gone does nothing. The item must
                // be given a GroupName again to rejoin a group.
                item.SetValue(GroupNameProperty, string.Empty);
            }
            contextMenuGroups.Remove(parentContextMenu);
        }

        public static bool GetUncheckableItem(MenuItem element)
        {
            return (bool)element.GetValue(UncheckableItemProperty);
        }

        public static void SetUncheckableItem(MenuItem element, bool value)
        {
            element.SetValue(UncheckableItemProperty, value);
        }

        public static readonly DependencyProperty UncheckableItemProperty =
            DependencyProperty.RegisterAttached("UncheckableItem", typeof(bool), typeof(MenuItemHelper));
    }
}
