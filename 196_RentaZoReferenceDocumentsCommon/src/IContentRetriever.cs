using System;

namespace RentaZo.ReferenceDocuments.Common
{
    /// <summary>
    /// Used to traverse a corpus document.
    /// </summary>
    public interface IContentRetriever : IDisposable
    {
        /// <summary>
        /// Gets this corpus' name.
        /// </summary>
        /// <value>The name of the corpus.</value>
        string CorpusName { get; }

        /// <summary>
        ///  Gets this corpus' GUID
        /// </summary>
        /// <value>The corpus' GUID</value>
        System.Guid CorpusGuid { get; }


        /// <summary>
        /// Retrieves indexed rows from the corpus document.
        /// </summary>
        /// <param name="retrievalInfos">The rows to retrieve.</param>
        /// <param name="matchThreshold">Match threshold to use, from corpus settings</param>
        /// <returns>Array of matching IndexedRows.</returns>
        IndexedRow[] RetrieveIndexedRows(RetrievalInfo[] retrievalInfos, int matchThreshold);
    }
}
