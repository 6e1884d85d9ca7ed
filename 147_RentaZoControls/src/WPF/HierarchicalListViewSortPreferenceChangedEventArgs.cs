/*
 * Routed event arguments carrying a sort property name and direction, set once by the constructor;
 * the private setters keep both values fixed for handlers.
 */
using System.ComponentModel;
using System.Windows;

namespace RentaZo.Controls.WPF
{
    public class HierarchicalListViewSortPreferenceChangedEventArgs : RoutedEventArgs
    {
        public ListSortDirection SortDirection { get; private set; }
        public string SortPropertyName { get; private set; }

        /// <summary>
        /// The name is stored as given, with no null or empty check.
        /// </summary>
        public HierarchicalListViewSortPreferenceChangedEventArgs(string sortPropertyName, ListSortDirection sortDirection)
        {
            this.SortPropertyName = sortPropertyName;
            this.SortDirection = sortDirection;
        }
    }
}
