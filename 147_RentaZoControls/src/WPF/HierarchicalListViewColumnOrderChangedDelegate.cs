/*
 * Handler for a hierarchical list view's column order change event.
 */
namespace RentaZo.Controls.WPF
{
    public delegate void HierarchicalListViewColumnOrderChangedDelegate(object sender, HierarchicalListViewColumnOrderChangedEventArgs e);
}
