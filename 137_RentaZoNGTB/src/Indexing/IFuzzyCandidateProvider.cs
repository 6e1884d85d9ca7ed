using System.Collections.Generic;

namespace RentaZo.NGTB.Indexing;

/// <summary>
/// HT-32 candidate generation. One forward-map lookup per segment trigram
/// with SetLimit cap.
/// </summary>
internal interface IFuzzyCandidateProvider
{
    /// <summary>Whether the provider has any indexed data to score against.</summary>
    bool HasData { get; }

    /// <summary>
    /// Order-preserving score over each term: counts appearances of each
    /// segment trigram in the term's text portion of the packed bytes.
    /// </summary>
    List<(long TermId, int Score)> ScoreCandidates(
        HashSet<Trigram> segmentTrigrams,
        int maxCandidates = 500);
}
