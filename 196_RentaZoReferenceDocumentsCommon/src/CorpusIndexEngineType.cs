namespace RentaZo.ReferenceDocuments.Common
{
    /// <summary>
    /// Corpus index engine types
    /// </summary>
    public enum CorpusIndexEngineType
    {
        /// <summary>
        /// Legacy engine
        /// </summary>
        Legacy,
        Lucene,
        OneFolderPerIndex
    }
}
