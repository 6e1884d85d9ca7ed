namespace RentaZo.NGTB.Fuzzy;

/// <summary>
/// A single fuzzy match reported by the Levenshtein calculator.
/// </summary>
public readonly struct FuzzyHit
{
    /// <summary>Start offset (chars, index into the segment's normalized string).</summary>
    public int Offset { get; }

    /// <summary>Length in characters.</summary>
    public int Length { get; }

    /// <summary>
    /// 0-100 match rate.
    /// </summary>
    public int MatchRate { get; }

    /// <summary>
    /// Offset and Length index the normalized string; normToSurf from NormalizeString maps them
    /// back to the surface text.
    /// </summary>
    public FuzzyHit(int offset, int length, int matchRate)
    {
        Offset = offset;
        Length = length;
        MatchRate = matchRate;
    }
}
