/*
 * Defines an immutable term record, whose Create factory fills every field but the text with
 * defaults, and a grammar record whose empty strings mean no grammar data.
 */
using System.Collections.Immutable;

namespace RentaZo.NGTB.Model;

public sealed record Term(
    TermId Id,
    string Text,
    CaseSensitivity CaseSense,
    PartialMatch PartialMatch,
    bool Forbidden,
    string Example,
    Grammar Grammar,
    ImmutableArray<int> PrefixBoundaries,
    ImmutableArray<MetaValue> CustomMetas,
    uint UniqueId = Term.Unassigned)
{
    /// <summary>
    /// Sentinel UniqueId for a term not yet given one; Create and the parameter default both use
    /// it.
    /// </summary>
    public const uint Unassigned = uint.MaxValue;

    public static Term Create(string text) => new(
        TermId.None,
        text,
        CaseSensitivity.Asymmetric,
        PartialMatch.Half,
        false,
        string.Empty,
        Grammar.None,
        System.Collections.Immutable.ImmutableArray<int>.Empty,
        System.Collections.Immutable.ImmutableArray<MetaValue>.Empty,
        Unassigned);
}

public sealed record Grammar(string Gender, string Number, string PartOfSpeech)
{
    public bool IsEmpty => Gender.Length == 0 && Number.Length == 0 && PartOfSpeech.Length == 0;
    public static Grammar None { get; } = new(string.Empty, string.Empty, string.Empty);
}
