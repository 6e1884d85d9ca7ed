namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Written from 147's older concordance window (src/ConcordanceForm.cs, RentaZo.Controls.Legacy): its sort model, which
    /// the window reads and steps through its three sort buttons (preceding text, following text, length). These members
    /// are kept in memory only (not in CompactSave) and nothing else reads them; the built window sorts through SortInfo.
    /// </summary>
    public partial class ConcordanceSettings
    {
        public enum SortDirection { ASC, DESC }

        /// <summary>REVERSE compares the preceding text from its end, DIRECT from its start.</summary>
        public enum SortMode { REVERSE, DIRECT }

        public SortDirection PrecedingSortDirection;
        public SortMode PrecedingSortMode;
        public SortDirection FollowingSortDirection;
        public SortDirection LengthSortDirection;

        /// <summary>Length sorting wins over the other two; then the preceding text, else the following text.</summary>
        public bool SortByLength;
        public bool SortPrecedingFirst;
    }
}
