/*
 * Handler for a mouse click on a hierarchical list view item.
 */
namespace RentaZo.Controls.WPF
{
    public delegate void HierarchicalListViewItemClickDelegate(object sender, HierarchicalListViewItemMouseButtonEventArgs e);
}
