using System;

namespace RentaZo.NGTB.Indexing;

/// <summary>
/// Prefix bounds over the packed term trigrams (<c>Term.prefix_bounds</c>).
/// HT-33 lookups and HT-31 Fuzzy Max Suffix tolerance both use prefix-only
/// scans; the helper here is the canonical accessor for that path.
/// </summary>
internal interface IAffixLookup
{
    /// <summary>
    /// Writes the prefixes of <paramref name="word"/> into <paramref name="output"/>;
    /// returns how many there are and whether they all fit.
    /// </summary>
    (int count, bool overflowed) GetPrefixes(ReadOnlySpan<char> word, Span<int> output);
}
