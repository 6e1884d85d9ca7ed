using System.Collections.Immutable;

namespace RentaZo.NGTB.Model;

/// <summary>
/// A single match returned by lookup.
/// </summary>
public sealed record Hit(
    EntryId EntryId,
    string SourceLang,
    string SourceTerm,
    TermId SourceTermId,
    string TargetLang,
    ImmutableArray<string> TargetTerms,
    int MatchPositionInSegment,
    int MatchLengthInSegment,
    int MatchRate);
