/*
 * Handler for a click on a hierarchical list view header.
 */
using System.Windows.Controls;

namespace RentaZo.Controls.WPF
{
    public delegate void HierarchicalListViewHeaderClickDelegate(object sender, HierarchicalListViewMouseButtonEventArgs e);
}
