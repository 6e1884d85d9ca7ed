/*
 * Handler for a change in a hierarchical list view's sort preference.
 */
namespace RentaZo.Controls.WPF
{
    public delegate void HierarchicalListViewSortPreferenceChangedDelegate(object sender, HierarchicalListViewSortPreferenceChangedEventArgs e);
}
