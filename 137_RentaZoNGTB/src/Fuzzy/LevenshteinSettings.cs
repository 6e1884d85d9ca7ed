namespace RentaZo.NGTB.Fuzzy;

/// <summary>
/// Per-language Levenshtein configuration, resolved from the termbase's
/// main language alone; see <see cref="LevenshteinSettingsProvider"/>.
/// </summary>
public sealed class LevenshteinSettings
{
    /// <summary>
    /// When true, the <see cref="OriginalChars"/> → <see cref="MappedChars"/>
    /// folding map is applied before comparison.
    /// </summary>
    public bool CharacterFolding { get; set; }

    /// <summary>
    /// When true, a one-word term matching inside a longer compound word is
    /// reported with a fixed rate.
    /// </summary>
    public bool CompositaCheck { get; set; }

    /// <summary>
    /// Minimum part length for the compound-word check.
    /// </summary>
    public int MinWordLength { get; set; }

    /// <summary>
    /// Minimum postfix length.
    /// </summary>
    public int PostfixMinLength { get; set; }

    /// <summary>
    /// Minimum prefix length.
    /// </summary>
    public int PrefixMinLength { get; set; }

    /// <summary>
    /// When true, insertions near the start of the segment cost less.
    /// </summary>
    public bool ReducedPrefixCost { get; set; } = true;

    /// <summary>
    /// When true, insertions near the end of the segment cost less.
    /// </summary>
    public bool ReducedPostfixCost { get; set; } = true;

    /// <summary>
    /// When true, a character mismatch costs twice as much as an insertion;
    /// otherwise both cost the same.
    /// </summary>
    public bool IncreaseInfixCost { get; set; } = true;

    /// <summary>
    /// Minimum 0-100 match rate for a (term, segment) pair to be reported by
    /// the fuzzy matcher.
    /// </summary>
    public int MinMatchRate { get; set; } = 80;

    /// <summary>Source characters the folding, diacritic-stripping table maps away.</summary>
    public string OriginalChars { get; set; } = string.Empty;

    /// <summary>Replacements for <see cref="OriginalChars"/>, index-aligned.</summary>
    public string MappedChars { get; set; } = string.Empty;
}
