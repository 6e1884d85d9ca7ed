namespace RentaZo.Common.Diagnostics.AdvancedDataGridView
{
    /// <summary>
    /// Represents the method that will handle the RowCollapsed, RowExpanded, RowCollapsing and RowExpanding events of the DataGridView.
    /// </summary>
    public delegate void CollapsedEventHandler(object sender, CollapsedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the RowCollapsed, RowExpanded, RowCollapsing and RowExpanding events of the DataGridView.
    /// </summary>
    public delegate void CollapsingEventHandler(object sender, CollapsingEventArgs e);

    /// <summary>
    /// Represents the method that will handle the RowCollapsed, RowExpanded, RowCollapsing and RowExpanding events of the DataGridView.
    /// </summary>
    public delegate void ExpandedEventHandler(object sender, ExpandedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the RowCollapsed, RowExpanded, RowCollapsing and RowExpanding events of the DataGridView.
    /// </summary>
    public delegate void ExpandingEventHandler(object sender, ExpandingEventArgs e);
}
