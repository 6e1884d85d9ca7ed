/*
 * Handler for a double click on a hierarchical list view item.
 */
namespace RentaZo.Controls.WPF
{
    public delegate void HierarchicalListViewItemDoubleClickDelegate(object sender, HierarchicalListViewItemMouseButtonEventArgs e);
}
