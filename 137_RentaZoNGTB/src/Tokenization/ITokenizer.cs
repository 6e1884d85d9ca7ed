using System;
using System.Buffers;

namespace RentaZo.NGTB.Tokenization;

public enum MatchAlignment
{
    Anywhere = 0,
    Prefix = 1,
    Suffix = 2,
    Whole = 3,
}

public enum CaseRelation
{
    Indifferent = 0,
    LessOrEqual = 1,
    GreaterOrEqual = 2,
    Equal = 3,
}

public interface ITokenizer
{
    /// <summary>
    /// Split into word slots and compute per-word hash + normalized form,
    /// as used in import / search.
    /// </summary>
    TokenizedText Tokenize(string text);

    /// <summary>
    /// Word-boundary match used by the exact-lookup path. Reports where
    /// <paramref name="subString"/> occurs inside <paramref name="superString"/>
    /// under the given <paramref name="caseRelation"/> and <paramref name="alignment"/>.
    /// </summary>
    bool Match(
        ReadOnlySpan<char> superString,
        ReadOnlySpan<char> subString,
        CaseRelation caseRelation,
        MatchAlignment alignment,
        out MatchResult result);
}
