namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// Stored as a byte with explicit values, so existing values must not be renumbered.
    /// </summary>
    public enum HierarchicalListViewDisplayMode : byte
    {
        /// <summary>
        /// Hierarchical structrue won't be displayed(don't display parent nodes), only leaf nodes, tree nodes will be raised to same level so the whole view will look like a list.
        /// </summary>
        FlatView = 0,

        /// <summary>
        /// Hierarchical structure will be displayed(parent nodes displayed)
        /// </summary>
        HierarchicalView = 1,

        /// <summary>
        /// Flat sorting and filtering can be combined in FilterView so a whole tree can be searched and filtered by any of the criteria displayed on nodes.
        /// </summary>
        FilterView = 2
    }
}
