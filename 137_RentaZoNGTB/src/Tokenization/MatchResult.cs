/*
 * Immutable result of a match: the start and length of the match in the searched string, plus the
 * effective lengths of that string and of the match.
 */
namespace RentaZo.NGTB.Tokenization;

public readonly struct MatchResult
{
    public int MatchStart { get; }
    public int MatchLength { get; }
    public int TotalEffectiveLength { get; }
    public int MatchEffectiveLength { get; }

    public MatchResult(int matchStart, int matchLength, int totalEffectiveLength, int matchEffectiveLength)
    {
        MatchStart = matchStart;
        MatchLength = matchLength;
        TotalEffectiveLength = totalEffectiveLength;
        MatchEffectiveLength = matchEffectiveLength;
    }
}
