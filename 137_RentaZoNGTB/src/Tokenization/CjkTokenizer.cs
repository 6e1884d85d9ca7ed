/*
 * Splits Chinese or Japanese text into tokens through a fixed chain of passes, and matches
 * substrings by comparing chars one at a time. Tokenize first builds a lowercase normalized copy
 * with exactly one char per input char. It then splits on whitespace, peels punctuation off word
 * edges and isolates ideographic and half/full-width chars; for Japanese it also separates
 * hiragana, katakana and other runs. Every pass reads the same UniChar.CharInfo array and the
 * normalized string, and every token carries identical surface and normalized offsets because the
 * two strings have equal length. Match looks for the needle over the whole string, at the prefix,
 * at the suffix or at the first position anywhere, applying the CaseRelation to each char.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.NGTB.Tokenization;

internal sealed class CjkTokenizer : ITokenizer
{
    /// <summary>
    /// Set once by the constructor; when true, Tokenize runs the extra hiragana/katakana pass after
    /// the ideographic split.
    /// </summary>
    private readonly bool _isJapanese;

    public CjkTokenizer(bool isJapanese)
    {
        _isJapanese = isJapanese;
    }

    public TokenizedText Tokenize(string text)
    {
        // Null and empty input both yield an empty token array, and null becomes an empty surface
        // string.
        if (string.IsNullOrEmpty(text))
            return new TokenizedText(text ?? "", "", Array.Empty<Token>());

        var surfaceText = text;
        // CharInfo is taken from the original char, so flags such as IsHalfFull still describe a
        // position after its char has been converted below.
        var charInfos = new UniChar.CharInfo[text.Length];
        var normChars = new char[text.Length];

        for (var i = 0; i < text.Length; i++)
        {
            var info = UniChar.GetCharInfo(text[i]);
            charInfos[i] = info;
            var ch = text[i];
            // Half/full-width chars that are not punctuation are mapped through
            // UniChar.HalfFull2Normal before lowercasing, while half/full-width punctuation is
            // only lowercased.
            if (info.IsHalfFull && !info.IsPunct)
                ch = UniChar.HalfFull2Normal(ch);
            normChars[i] = char.ToLowerInvariant(ch);
        }

        var normalizedText = new string(normChars);
        // Passes run in this order because each one only subdivides the tokens produced by the one
        // before, and each pass flattens its output into a new list.
        var wordTokens = SplitWhitespace(normalizedText, charInfos);
        var trimmed = new List<Token>();
        foreach (var token in wordTokens)
            TrimPunctCjk(normalizedText, charInfos, token, trimmed);

        var finalTokens = new List<Token>();
        foreach (var token in trimmed)
            SplitIdeographic(normalizedText, charInfos, token, finalTokens);

        if (_isJapanese)
        {
            var japTokens = new List<Token>();
            foreach (var token in finalTokens)
                SplitHiraKata(normalizedText, charInfos, token, japTokens);
            finalTokens = japTokens;
        }

        var resultList = new List<Token>();
        foreach (var token in finalTokens)
        {
            // Drops any zero-length token before the result is built.
            if (token.NormLength > 0)
                resultList.Add(token);
        }

        return new TokenizedText(surfaceText, normalizedText, resultList.ToArray());
    }

    /// <summary>
    /// Reports only the first match, and an empty needle never matches. MatchResult always records
    /// the needle length as the match length and the haystack length as the total length. For
    /// Anywhere the scan goes left to right, so searching "ab" in "abab" reports start 0.
    /// </summary>
    public bool Match(ReadOnlySpan<char> superString, ReadOnlySpan<char> subString, CaseRelation caseRelation, MatchAlignment alignment, out MatchResult result)
    {
        result = default;
        if (subString.Length == 0)
            return false;

        if (alignment == MatchAlignment.Whole)
        {
            // Whole requires equal lengths, so a successful match always covers the entire string.
            if (superString.Length != subString.Length)
                return false;
            
            if (CompareSpan(subString, superString, caseRelation))
            {
                result = new MatchResult(0, subString.Length, superString.Length, subString.Length);
                return true;
            }
            return false;
        }
        
        if (alignment == MatchAlignment.Prefix)
        {
            if (subString.Length > superString.Length)
                return false;
            
            if (CompareSpan(subString, superString.Slice(0, subString.Length), caseRelation))
            {
                result = new MatchResult(0, subString.Length, superString.Length, subString.Length);
                return true;
            }
            return false;
        }
        
        if (alignment == MatchAlignment.Suffix)
        {
            if (subString.Length > superString.Length)
                return false;
            
            // Example: superString "tokens" (6 chars) and subString "ens" (3 chars) give
            // suffixStart 3.
            var suffixStart = superString.Length - subString.Length;
            if (CompareSpan(subString, superString.Slice(suffixStart), caseRelation))
            {
                result = new MatchResult(suffixStart, subString.Length, superString.Length, subString.Length);
                return true;
            }
            return false;
        }

        // Anywhere
        if (subString.Length > superString.Length)
            return false;

        // This is the last start at which the needle still fits; for lengths 5 and 2 it is 3, so
        // starts 0 to 3 are tried.
        var maxStart = superString.Length - subString.Length;
        for (var start = 0; start <= maxStart; start++)
        {
            if (CompareSpan(subString, superString.Slice(start, subString.Length), caseRelation))
            {
                result = new MatchResult(start, subString.Length, superString.Length, subString.Length);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs are bounded by chars flagged IsWS, so leading, trailing or repeated whitespace produces
    /// no empty tokens. Surface and normalized offsets are set equal.
    /// </summary>
    private static List<Token> SplitWhitespace(string text, UniChar.CharInfo[] info)
    {
        var tokens = new List<Token>();
        var i = 0;
        while (i < text.Length)
        {
            while (i < text.Length && info[i].IsWS) i++;
            if (i >= text.Length) break;
            var start = i;
            while (i < text.Length && !info[i].IsWS) i++;
            tokens.Add(new Token(start, i - start, start, i - start));
        }
        return tokens;
    }

    /// <summary>
    /// Peels punctuation off both ends of a word and emits the core and any edge punctuation worth
    /// keeping, all in text order. At each edge, '/', '-', '&amp;' and chars flagged both IsPunct
    /// and IsHalfFull become one-char tokens. Other punctuation and the IsForcedPunct set are
    /// dropped, and the first remaining char stops the scan. Example, with letters not flagged
    /// IsPunct: "/ab/" yields "/", "ab", "/".
    /// </summary>
    private static void TrimPunctCjk(string text, UniChar.CharInfo[] info, Token word, List<Token> output)
    {
        int begin = word.NormStart, end = word.NormStart + word.NormLength;
        if (end - begin == 0) return;
        
        // A one-char word follows its own rule. A kept punctuation char stays. Other punctuation
        // and forced chars survive only when flagged both IsPunct and IsHalfFull. Any other char
        // stays as it is.
        if (end - begin == 1)
        {
            var ch = text[begin];
            if (info[begin].IsPunct || IsForcedPunct(ch))
            {
                if (!IsKeptPunct(ch))
                {
                    if (info[begin].IsPunct && info[begin].IsHalfFull) output.Add(word);
                    return;
                }
                else
                {
                    output.Add(word);
                    return;
                }
            }
            output.Add(word);
            return;
        }

        while (begin < end)
        {
            var ch = text[begin];
            if (IsKeptPunct(ch))
            {
                output.Add(new Token(begin, 1, begin, 1));
            }
            else if (info[begin].IsPunct && info[begin].IsHalfFull)
            {
                output.Add(new Token(begin, 1, begin, 1));
            }
            else if (!info[begin].IsPunct && !IsForcedPunct(ch))
            {
                break;
            }
            begin++;
        }

        // The whole word was edge punctuation, so there is no core and no trailing scan.
        if (begin >= end) return;

        // Trailing tokens are found right to left and stored in that order, so the final loop
        // emits them in reverse to restore text order.
        var trailing = new List<Token>();
        var e = end;
        while (e > begin)
        {
            var ch = text[e - 1];
            if (IsKeptPunct(ch))
            {
                trailing.Add(new Token(e - 1, 1, e - 1, 1));
            }
            else if (info[e - 1].IsPunct && info[e - 1].IsHalfFull)
            {
                trailing.Add(new Token(e - 1, 1, e - 1, 1));
            }
            else if (!info[e - 1].IsPunct && !IsForcedPunct(ch))
            {
                break;
            }
            e--;
        }

        // The core between the trimmed edges is emitted before the trailing punctuation.
        if (e > begin)
            output.Add(new Token(begin, e - begin, begin, e - begin));

        for (var i = trailing.Count - 1; i >= 0; i--)
            output.Add(trailing[i]);
    }

    /// <summary>
    /// Splits a token so that each char flagged IsIdeo, IsPunctIdeo or IsHalfFull becomes its own
    /// one-char token, while runs of other chars stay together. For "ab", X, "cd" where only X is
    /// flagged, the output is "ab", X, "cd". Tokens of zero or one char pass through unchanged.
    /// </summary>
    private static void SplitIdeographic(string text, UniChar.CharInfo[] info, Token word, List<Token> output)
    {
        int begin = word.NormStart, end = word.NormStart + word.NormLength;
        if (end - begin <= 1)
        {
            output.Add(word);
            return;
        }

        // segStart and segLen track the current run of unflagged chars. The run is flushed
        // whenever a flagged char arrives and once more after the loop.
        int segStart = begin, segLen = 0;
        for (int i = begin; i < end; i++)
        {
            if (info[i].IsIdeo || info[i].IsPunctIdeo || info[i].IsHalfFull)
            {
                if (segLen > 0)
                    output.Add(new Token(segStart, segLen, segStart, segLen));
                output.Add(new Token(i, 1, i, 1));
                segStart = i + 1;
                segLen = 0;
            }
            else
            {
                segLen++;
            }
        }
        if (segLen > 0)
            output.Add(new Token(segStart, segLen, segStart, segLen));
    }

    /// <summary>
    /// Cuts a token wherever the kind of char changes between hiragana, katakana and anything else,
    /// as classified by GetHiraKataType. Example: two hiragana followed by two katakana give two
    /// tokens of length 2.
    /// </summary>
    private static void SplitHiraKata(string text, UniChar.CharInfo[] info, Token word, List<Token> output)
    {
        int begin = word.NormStart, end = word.NormStart + word.NormLength;
        if (end - begin <= 1)
        {
            output.Add(word);
            return;
        }

        var start = begin;
        var len = 0;
        // Seeding prevType with the first char's type makes the first iteration just count that
        // char, so len is at least 1 whenever a type change is reached.
        var prevType = GetHiraKataType(info[begin]);

        for (var i = begin; i < end; i++)
        {
            var charType = GetHiraKataType(info[i]);
            if (charType == prevType)
            {
                len++;
            }
            else
            {
                if (len > 0)
                    output.Add(new Token(start, len, start, len));
                start = i;
                len = 1;
                prevType = charType;
            }
        }
        if (len > 0)
            output.Add(new Token(start, len, start, len));
    }

    private static int GetHiraKataType(UniChar.CharInfo info)
    {
        if (info.IsHira) return 0; // Hiragana
        if (info.IsKata) return 1; // Katakana
        return 2; // Other
    }

    private static bool IsForcedPunct(char ch) =>
        ch == '%' || ch == '*' || ch == '+' || ch == '\\' || ch == '=' || ch == '#' || ch == '$' || ch == '€' || ch == '|';

    private static bool IsKeptPunct(char ch) =>
        ch == '/' || ch == '-' || ch == '&';

    /// <summary>
    /// Compares sub against the first sub.Length chars of super. Callers pass slices of equal
    /// length, and the length guard returns false if super is shorter.
    /// </summary>
    private static bool CompareSpan(ReadOnlySpan<char> sub, ReadOnlySpan<char> super, CaseRelation caseRelation)
    {
        if (sub.Length > super.Length) return false;
        for (int i = 0; i < sub.Length; i++)
        {
            if (!CompareChar(sub[i], super[i], caseRelation))
                return false;
        }
        return true;
    }

    /// <summary>
    /// LessOrEqual lets a lowercase needle char match an uppercase haystack char but not the
    /// reverse, so it accepts 'a' against 'A' and rejects 'A' against 'a'. GreaterOrEqual lets an
    /// uppercase needle char match a lowercase haystack char. Any unlisted relation never matches.
    /// </summary>
    private static bool CompareChar(char subChar, char superChar, CaseRelation caseRelation)
    {
        switch (caseRelation)
        {
            case CaseRelation.Indifferent:
                return char.ToLowerInvariant(subChar) == char.ToLowerInvariant(superChar);
            case CaseRelation.Equal:
                return subChar == superChar;
            case CaseRelation.LessOrEqual:
                return subChar == superChar || subChar == char.ToLowerInvariant(superChar);
            case CaseRelation.GreaterOrEqual:
                return subChar == superChar || char.ToLowerInvariant(subChar) == superChar;
            default:
                return false;
        }
    }
}
