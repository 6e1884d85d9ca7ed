/*
 * Handlers for hierarchical list view mouse events; mouse-down handlers get arguments that carry
 * button data.
 */
namespace RentaZo.Controls.WPF
{
    public delegate void HierarchicalListViewMouseDelegate(object sender, HierarchicalListViewMouseEventArgs e);

    public delegate void HierarchicalListViewMouseDownDelegate(object sender, HierarchicalListViewMouseButtonEventArgs e);
}
