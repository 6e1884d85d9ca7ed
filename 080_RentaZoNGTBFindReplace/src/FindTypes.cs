namespace RentaZo.NGTB.FindReplace;

/// <summary>Strategi matching: substring, exact, atau kata utuh.</summary>
public enum FindMatchType
{
    /// <summary>
    /// Matches anywhere inside a term, including inside longer words.
    /// </summary>
    Substring,
    ExactOnly,
    WholeWordsOnly
}

public enum FindCase
{
    Sensitive,
    Insensitive
}
