/*
 * Routed event data holding the ColumnOrder string list as passed to the constructor; only the
 * constructor sets it.
 */
using System.Collections.Generic;
using System.Windows;

namespace RentaZo.Controls.WPF
{
    public class HierarchicalListViewColumnOrderChangedEventArgs : RoutedEventArgs
    {
        public List<string> ColumnOrder { get; private set; }

        public HierarchicalListViewColumnOrderChangedEventArgs(List<string> columnOrder)
        {
            ColumnOrder = columnOrder;
        }
    }
}
