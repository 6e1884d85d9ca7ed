namespace RentaZo.TEX.Data
{
    /// <summary>
    /// The kind of resource a candidate occurrence comes from (stored as one byte with the occurrence).
    /// Written from its callers (CandidateOccurrence, TBOccurrence, TermExtractionController): no part of the first commit holds it.
    /// </summary>
    public enum CandidateOccurrenceSources : byte
    {
        TranslationDoc,
        TM,
        TB,
        RefDoc,
        SDL
    }
}
