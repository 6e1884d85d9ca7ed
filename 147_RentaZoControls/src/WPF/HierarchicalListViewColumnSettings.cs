namespace RentaZo.Controls.WPF
{
    [System.Serializable]
    public class HierarchicalListViewColumnSettings
    {
        public string ColumnId;
        public double Width;
        public bool IsVisible;
        
        /// <summary>
        /// Parameterless constructor kept so serializers can create the object before filling its
        /// fields.
        /// </summary>
        public HierarchicalListViewColumnSettings()
        {
            // For WCF Serialization
        }

        /// <summary>
        /// Snapshots the column's current Width, which for a hidden or unused column is the coerced
        /// 0, not its remembered width; GetColumnSettings keeps that remembered width. A method, not a constructor:
        /// XmlSerializer reflects every constructor, and a WPF-typed one can't be reflected where WPF is missing.
        /// </summary>
        public static HierarchicalListViewColumnSettings FromColumn(HierarchicalListViewColumn column)
        {
            return new HierarchicalListViewColumnSettings { ColumnId = column.ColumnId, Width = column.Width, IsVisible = column.IsVisible };
        }

        /// <summary>
        /// Goes through ApplyColumnSettings so the column also marks itself as restored and later
        /// Initial* changes leave it alone.
        /// </summary>
        internal void Apply(HierarchicalListViewColumn realColumn)
        {
            realColumn.ApplyColumnSettings(IsVisible, Width);
        }
    }
}
