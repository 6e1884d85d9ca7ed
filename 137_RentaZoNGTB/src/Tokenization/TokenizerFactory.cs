/*
 * Maps a language code to a tokenizer and answers two related questions, judging codes only by
 * their lowercased prefix. Null or unrecognised codes get an AlphaTokenizer without apostrophe
 * splitting, while French, Italian and Catalan prefixes turn apostrophe splitting on.
 * IsFuzzyCapable refuses Japanese, Chinese and Thai but accepts Korean.
 */
using System;

namespace RentaZo.NGTB.Tokenization;

public static class TokenizerFactory
{
    public static ITokenizer GetTokenizer(string lang)
    {
        var lower = (lang ?? string.Empty).ToLowerInvariant();

        if (lower.StartsWith("jpn")) return new CjkTokenizer(isJapanese: true);
        if (lower.StartsWith("chi") || lower.StartsWith("zho")) return new CjkTokenizer(isJapanese: false);
        if (lower.StartsWith("kor")) return new KoreanTokenizer();
        if (lower.StartsWith("tha")) return new ThaiTokenizer();

        // French, Italian, Catalan - apostrophe splitting
        if (lower.StartsWith("fre") || lower.StartsWith("ita") || lower.StartsWith("cat"))
            return new AlphaTokenizer(splitApostrophe: true);

        return new AlphaTokenizer(splitApostrophe: false);
    }

    public static bool IsFuzzyCapable(string lang)
    {
        var lower = (lang ?? string.Empty).ToLowerInvariant();
        // CJK and Thai excluded from fuzzy matching
        if (lower.StartsWith("jpn") || lower.StartsWith("chi") || lower.StartsWith("zho") || lower.StartsWith("tha"))
            return false;
        return true;
    }

    /// <summary>
    /// Asymmetric sensitivity becomes LessOrEqual for segment lookups and GreaterOrEqual otherwise,
    /// and undefined enum values fall back to Indifferent.
    /// </summary>
    public static CaseRelation ToCaseRelation(RentaZo.NGTB.Model.CaseSensitivity cs, bool isSegmentLookup)
    {
        return cs switch
        {
            Model.CaseSensitivity.Insensitive => CaseRelation.Indifferent,
            Model.CaseSensitivity.Asymmetric => isSegmentLookup ? CaseRelation.LessOrEqual : CaseRelation.GreaterOrEqual,
            Model.CaseSensitivity.Strict => CaseRelation.Equal,
            _ => CaseRelation.Indifferent
        };
    }
}
