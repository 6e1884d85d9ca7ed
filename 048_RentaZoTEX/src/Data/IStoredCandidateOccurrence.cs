using Bridarix.Utils.Serialization;

namespace RentaZo.TEX.Data
{
    /// <summary>
    /// An occurrence as stored in the occurrences file, identified by the key of its source.
    /// Written from its callers (TEXData.OccurrencesStorageManager, TermExtractionController.OccurrencesContainer).
    /// </summary>
    public interface IStoredCandidateOccurrence<TKey> : ICompactSerializable
    {
        TKey Key { get; }
    }
}
