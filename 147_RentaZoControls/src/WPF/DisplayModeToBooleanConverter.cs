namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// True in the list-like modes (filter and flat view), where rows are numbered; false in the hierarchical view.
    /// (In no part of the first commit; HierarchicalListView shows its row-number column with it.)
    /// </summary>
    public sealed class DisplayModeToBooleanConverter : GenericDisplayModeConverter<bool>
    {
        public DisplayModeToBooleanConverter() : base(true, true, false)
        {
        }
    }
}
