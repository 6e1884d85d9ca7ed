namespace RentaZo.TEX.Data
{
    /// <summary>
    /// The light summary of an occurrence, identified by the key of its source.
    /// Written from its callers (CandidateOccurrenceItem, TBOccurrenceHit, TEXData).
    /// </summary>
    public interface ILightCandidateOccurrence<TKey>
    {
        TKey Key { get; }
    }
}
