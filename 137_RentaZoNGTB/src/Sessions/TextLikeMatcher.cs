/*
 * Decides whether a pattern's tokens match a consecutive run of a value's tokens, and can report
 * where that run lies in the value's surface text. Both texts are tokenized with the tokenizer for
 * the given language, and the pattern is slid across the value one start position at a time. Inner
 * tokens must match whole, and the flags relax only the ends: allowSuffix lets the first token
 * match with Suffix alignment, and allowPrefix lets the last match with Prefix alignment. Matches
 * compares normalised spans, while every TryMatch overload ends in the one taking both tokenized
 * texts, which compares surface spans.
 */
using System;
using RentaZo.NGTB.Tokenization;

namespace RentaZo.NGTB.Sessions;

// Token-based "like" matching of a pattern against a value, optionally allowing the
// pattern to match a prefix and/or suffix of the value's tokens.
internal static class TextLikeMatcher
{
    /// <summary>
    /// Null pattern or value is tokenized as an empty string, so a null value yields no tokens and
    /// no match.
    /// </summary>
    public static bool Matches(string pattern, string value, string lang, bool allowPrefix, bool allowSuffix)
    {
        var tk = TokenizerFactory.GetTokenizer(lang);
        var pTok = tk.Tokenize(pattern ?? string.Empty);
        var vTok = tk.Tokenize(value ?? string.Empty);
        int n = pTok.Tokens.Count, m = vTok.Tokens.Count;
        if (n == 0) return false; // an empty pattern never matches
        // whole is false only when allowPrefix is set and allowSuffix is not; then the loop stops
        // after start 0, making the match anchored at the value's beginning.
        bool whole = !allowPrefix || allowSuffix; // prefix-only matching checks the first position only
        // Only windows that fit are tried: with n = 2 and m = 3, starts 0 and 1; with m < n the
        // loop never runs and the result is false.
        for (int start = 0; start + n <= m; start++)
        {
            if (n == 1)
            {
                // A single pattern token is both first and last, so both flags apply to it at
                // once: both set gives Anywhere, prefix only gives Prefix, suffix only gives
                // Suffix, neither gives Whole.
                var a1 = allowPrefix
                    ? (allowSuffix ? MatchAlignment.Anywhere : MatchAlignment.Prefix)
                    : (allowSuffix ? MatchAlignment.Suffix : MatchAlignment.Whole);
                if (tk.Match(Norm(vTok, start), Norm(pTok, 0), CaseRelation.Indifferent, a1, out _)) return true;
            }
            else
            {
                for (int k = 0; k < n; k++)
                {
                    var vTokK = Norm(vTok, start + k);
                    var pTokK = Norm(pTok, k);
                    if (k == 0)
                    {
                        // The first token passes on a Whole match, or on a Suffix match when
                        // allowSuffix is set; otherwise this start position is abandoned.
                        if (!tk.Match(vTokK, pTokK, CaseRelation.Indifferent, MatchAlignment.Whole, out _) &&
                            (!allowSuffix || !tk.Match(vTokK, pTokK, CaseRelation.Indifferent, MatchAlignment.Suffix, out _)))
                            break;
                    }
                    else if (k == n - 1)
                    {
                        if (tk.Match(vTokK, pTokK, CaseRelation.Indifferent, MatchAlignment.Whole, out _)) return true;
                        // Reaching this line means every earlier token matched, so a Prefix match
                        // on the last token, allowed by allowPrefix, completes the match.
                        if (!allowPrefix || !tk.Match(vTokK, pTokK, CaseRelation.Indifferent, MatchAlignment.Prefix, out _))
                            break;
                        return true;
                    }
                    else if (!tk.Match(vTokK, pTokK, CaseRelation.Indifferent, MatchAlignment.Whole, out _))
                        break;
                }
            }
            // For example, pattern "foo bar" against value "x foo bar" with prefix-only matching:
            // start 0 fails on "x", and false is returned without trying start 1.
            if (!whole && start == 0) return false;
        }
        return false;
    }

    // Same decision as Matches, but also reports the matched span within the value's
    // surface text.
    public static bool TryMatch(string pattern, string value, string lang, bool allowPrefix, bool allowSuffix,
        out int matchStart, out int matchLength)
    {
        var tk = TokenizerFactory.GetTokenizer(lang);
        var pTok = tk.Tokenize(pattern ?? string.Empty);
        return TryMatch(tk, pTok, value, allowPrefix, allowSuffix, out matchStart, out matchLength);
    }

    // Overload for callers that already hold the tokenizer and the tokenized pattern.
    public static bool TryMatch(ITokenizer tk, TokenizedText pTok, string value, bool allowPrefix, bool allowSuffix,
        out int matchStart, out int matchLength)
        => TryMatch(tk, pTok, tk.Tokenize(value ?? string.Empty), allowPrefix, allowSuffix, out matchStart, out matchLength);

    // Overload for callers that already hold both tokenized texts.
    public static bool TryMatch(ITokenizer tk, TokenizedText pTok, TokenizedText vTok, bool allowPrefix, bool allowSuffix,
        out int matchStart, out int matchLength)
    {
        // The out values stay 0 whenever false is returned.
        matchStart = 0;
        matchLength = 0;
        int n = pTok.Tokens.Count, m = vTok.Tokens.Count;
        if (n == 0) return false; // an empty pattern never matches
        bool whole = !allowPrefix || allowSuffix; // prefix-only matching checks the first position only
        for (int start = 0; start + n <= m; start++)
        {
            if (n == 1)
            {
                var a1 = allowPrefix
                    ? (allowSuffix ? MatchAlignment.Anywhere : MatchAlignment.Prefix)
                    : (allowSuffix ? MatchAlignment.Suffix : MatchAlignment.Whole);
                if (tk.Match(Surf(vTok, start), Surf(pTok, 0), CaseRelation.Indifferent, a1, out var r1))
                {
                    // Offsets from Match are relative to the token, so the token's SurfaceStart is
                    // added; a token at 4 with MatchStart 2 gives matchStart 6.
                    matchStart = vTok.Tokens[start].SurfaceStart + r1.MatchStart;
                    matchLength = r1.MatchLength;
                    return true;
                }
            }
            else
            {
                // The span opens at the first token's alignment start: the Whole result if
                // Whole holds, else the Suffix one.
                int first = -1;
                for (int k = 0; k < n; k++)
                {
                    var vTokK = Surf(vTok, start + k);
                    var pTokK = Surf(pTok, k);
                    int tokStart = vTok.Tokens[start + k].SurfaceStart;
                    if (k == 0)
                    {
                        // first records where the span opens inside the value's surface text, and
                        // is needed to compute the length once the last token matches.
                        if (tk.Match(vTokK, pTokK, CaseRelation.Indifferent, MatchAlignment.Whole, out var rw))
                        {
                            first = tokStart + rw.MatchStart;
                        }
                        else if (allowSuffix && tk.Match(vTokK, pTokK, CaseRelation.Indifferent, MatchAlignment.Suffix, out var rs))
                        {
                            first = tokStart + rs.MatchStart;
                        }
                        else break;
                    }
                    else if (k == n - 1)
                    {
                        if (tk.Match(vTokK, pTokK, CaseRelation.Indifferent, MatchAlignment.Whole, out var rw))
                        {
                            matchStart = first;
                            // The span runs from first to the end of the last token's match: first
                            // 2, last token at 6 with MatchStart 0 and length 3 gives 6 + 0 + 3 -
                            // 2 = 7.
                            matchLength = tokStart + rw.MatchStart + rw.MatchLength - first;
                            return true;
                        }
                        if (allowPrefix && tk.Match(vTokK, pTokK, CaseRelation.Indifferent, MatchAlignment.Prefix, out var rp))
                        {
                            matchStart = first;
                            matchLength = tokStart + rp.MatchStart + rp.MatchLength - first;
                            return true;
                        }
                        break;
                    }
                    else if (!tk.Match(vTokK, pTokK, CaseRelation.Indifferent, MatchAlignment.Whole, out _)) break;
                }
            }
            if (!whole && start == 0) return false;
        }
        return false;
    }

    // A token's normalised span.
    private static ReadOnlySpan<char> Norm(TokenizedText t, int index)
    {
        var tok = t.Tokens[index];
        // Indexes NormalizedText, whose offsets differ from surface offsets, so Matches reports no
        // positions.
        return t.NormalizedText.AsSpan(tok.NormStart, tok.NormLength);
    }

    // A token's surface span, which the reported match positions index into.
    private static ReadOnlySpan<char> Surf(TokenizedText t, int index)
    {
        var tok = t.Tokens[index];
        return t.SurfaceText.AsSpan(tok.SurfaceStart, tok.SurfaceLength);
    }
}
