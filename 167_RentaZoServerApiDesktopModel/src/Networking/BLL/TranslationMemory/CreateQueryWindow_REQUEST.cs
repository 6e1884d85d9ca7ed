namespace RentaZo.Server.Api.Desktop.Model.Networking.BLL.TranslationMemory
{
    /// <summary>
    /// Input model of CreateQueryWindow.
    /// </summary>
    /// <param name="windowSize">The size of the query window (the number of most recent segments
    /// to collect). </param>
    /// <param name="sortDimension">Whether to sort by source or target.</param>
    /// <param name="sortOrder">Specifies the sort order inside segment pairs.</param>
    /// <param name="queryFilter">the filter that specifies which translation memories to query.</param>
    /// <param name="duplicateRemovalOptions">duplicate removal options</param>
    public record CreateQueryWindow_REQUEST(int windowSize, RentaZo.TranslationMemory.Common.QueryWindowSortDimension sortDimension, RentaZo.TranslationMemory.Common.QueryWindowSortOrder sortOrder, RentaZo.TranslationMemory.Common.QueryFilter queryFilter, uint duplicateRemovalOptions)
    {
        /// <summary>
        /// Parameterless constructor for serializers; windowSize starts at zero, both sort settings
        /// take their enum defaults, queryFilter is null and duplicateRemovalOptions is zero, so an
        /// unfilled request asks for an empty window.
        /// </summary>
        public CreateQueryWindow_REQUEST() : this(0, default, default, null, 0u) { }
    }
}
