using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.FindReplace
{
    /// <summary>Satu hasil pencocokan pada term.</summary>
    public sealed record FindMatch(EntryId EntryId, string Lang, int TermIndex, int StartPos, int Length);

    /// <summary>Pattern pencarian.</summary>
    public sealed record FindPattern(string Text, FindMatchType MatchType = FindMatchType.Substring, FindCase Case = FindCase.Insensitive);
}
