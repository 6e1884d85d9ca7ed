/*
 * Turns text into a flat list of tokens and matches one character span against another. Tokenize
 * lowercases the input once. It then sends every piece through four passes in a fixed order:
 * whitespace split, punctuation trim, internal-separator split and Hebrew prefix split. Each pass
 * takes the tokens from the pass before it and returns new tokens whose offsets point into the
 * lowercased string. Match is a separate entry point that compares spans under a chosen alignment
 * and case relation. It uses the same character comparison helpers as the rest of the class.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.NGTB.Tokenization;

/// <summary>
/// Default tokenizer. Splits on whitespace, then trims punctuation, then splits on segment-internal
/// separators (dashes, slash, ampersand, bidirectional marks, etc.), then strips Hebrew grammatical prefixes.
/// </summary>
internal sealed class AlphaTokenizer : ITokenizer
{
    /// <summary>
    /// When true, SplitInternal ends the current token after each straight or right single
    /// apostrophe, and the apostrophe stays on the left-hand piece.
    /// </summary>
    private readonly bool _splitApostrophe;

    public AlphaTokenizer(bool splitApostrophe = false) => _splitApostrophe = splitApostrophe;

    public TokenizedText Tokenize(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            // A null or empty input gives no tokens, and a null input is stored as an empty
            // original string.
            return new TokenizedText(text ?? "", "", Array.Empty<Token>());
        }

        var original = text;
        // Every later pass reads characters from norm, so all token offsets index the lowercased
        // string; each Token is built with the same start and length for both of its position
        // pairs.
        var norm = text.ToLowerInvariant();

        var words = SplitWhitespace(norm);

        var tokens = new List<Token>();
        // The passes nest, so tokens come out in text order. For example, "(co-op)" stays one
        // whitespace word, trimming drops the parentheses to leave "co-op", the internal split
        // gives "co", "-", "op", and the prefix split leaves all three unchanged.
        foreach (var word in words)
        {
            foreach (var trimmed in TrimPunctuation(norm, word))
            {
                foreach (var subWord in SplitInternal(norm, trimmed))
                {
                    foreach (var prefPart in SplitPrefix(norm, subWord))
                    {
                        // Only tokens with a non-zero normalized length are kept.
                        if (prefPart.NormLength > 0)
                        {
                            tokens.Add(prefPart);
                        }
                    }
                }
            }
        }

        return new TokenizedText(original, norm, tokens.ToArray());
    }

    public bool Match(System.ReadOnlySpan<char> superString, System.ReadOnlySpan<char> subString, CaseRelation caseRelation, MatchAlignment alignment, out MatchResult result)
    {
        result = default;
        if (subString.Length == 0)
        {
            // In this case result stays default.
            return false; // An empty substring never matches.
        }

        if (alignment == MatchAlignment.Whole)
        {
            // Whole alignment needs equal lengths, so the comparison below covers the entire span.
            if (superString.Length != subString.Length)
            {
                return false;
            }
            if (CompareSpan(subString, superString, caseRelation))
            {
                // The first constructor argument is the offset in superString where the match
                // begins, which is 0 for Whole and Prefix.
                result = new MatchResult(0, subString.Length, superString.Length, subString.Length);
                return true;
            }
            return false;
        }
        else if (alignment == MatchAlignment.Prefix)
        {
            if (subString.Length > superString.Length)
            {
                return false;
            }
            if (CompareSpan(subString, superString.Slice(0, subString.Length), caseRelation))
            {
                result = new MatchResult(0, subString.Length, superString.Length, subString.Length);
                return true;
            }
            return false;
        }
        else if (alignment == MatchAlignment.Suffix)
        {
            if (subString.Length > superString.Length)
            {
                return false;
            }
            // For example, superString "network" (length 7) and subString "work" (length 4) give
            // suffixStart 3.
            int suffixStart = superString.Length - subString.Length;
            if (CompareSpan(subString, superString.Slice(suffixStart), caseRelation))
            {
                result = new MatchResult(suffixStart, subString.Length, superString.Length, subString.Length);
                return true;
            }
            return false;
        }
        else // MatchAlignment.Any
        {
            if (subString.Length > superString.Length)
            {
                return false;
            }
            int limit = superString.Length - subString.Length;
            // Scans left to right and returns the first occurrence only. With a superString of
            // length 5 and a subString of length 2, limit is 3, so i takes the values 0 to 3.
            for (int i = 0; i <= limit; i++)
            {
                if (CompareSpan(subString, superString.Slice(i, subString.Length), caseRelation))
                {
                    result = new MatchResult(i, subString.Length, superString.Length, subString.Length);
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>Splits on whitespace: a whitespace run is a delimiter and is not emitted as a word.</summary>
    private static List<Token> SplitWhitespace(string text)
    {
        var words = new List<Token>();
        int pos = 0;
        while (pos < text.Length)
        {
            while (pos < text.Length && UniChar.GetCharInfo(text[pos]).IsWS) pos++;
            if (pos >= text.Length) break;
            int start = pos;
            while (pos < text.Length && !UniChar.GetCharInfo(text[pos]).IsWS) pos++;
            // A word token covers exactly one run of non-whitespace characters.
            words.Add(new Token(start, pos - start, start, pos - start, -1));
        }
        return words;
    }

    /// <summary>Strips leading and trailing punctuation from a word; / - &amp; found there are kept as separate tokens.</summary>
    private static List<Token> TrimPunctuation(string text, Token word)
    {
        var tokens = new List<Token>();
        int wordStart = word.NormStart;
        int wordEnd = word.NormStart + word.NormLength;
        int pos = wordStart;

        // This leading scan emits each / - & as its own one-character token and drops every other
        // punctuation character; it stops at the first character that is not punctuation.
        while (pos < wordEnd)
        {
            char c = text[pos];
            if (IsKeptPunct(c))
            {
                tokens.Add(new Token(pos, 1, pos, 1, -1));
                pos++;
            }
            else if (IsPunctuation(c) || IsForcedPunct(c))
            {
                pos++;
            }
            else break;
        }

        // A word made only of punctuation keeps just its / - & characters: "-/-" yields three
        // tokens and "..." yields none.
        if (pos >= wordEnd) return tokens;

        var trailing = new List<Token>();
        int newEnd = wordEnd;
        // The trailing scan stops at pos, so it never takes characters the leading scan already
        // handled; kept characters are collected right to left.
        while (newEnd > pos)
        {
            char c = text[newEnd - 1];
            if (IsKeptPunct(c))
            {
                trailing.Add(new Token(newEnd - 1, 1, newEnd - 1, 1, -1));
                newEnd--;
            }
            else if (IsPunctuation(c) || IsForcedPunct(c))
            {
                newEnd--;
            }
            else break;
        }

        if (newEnd > pos)
        {
            tokens.Add(new Token(pos, newEnd - pos, pos, newEnd - pos, -1));
        }
        // Reversing restores left-to-right order. For example, "word&)." drops '.' and ')', keeps
        // '&', and emits "word" followed by "&".
        for (int j = trailing.Count - 1; j >= 0; j--)
        {
            tokens.Add(trailing[j]);
        }
        return tokens;
    }

    /// <summary>Splits a word on internal separators: em dash, horizontal bar, | and bidirectional control marks are dropped as delimiters; / - &amp; are kept as their own token; when splitApostrophe is set, an apostrophe ends the current token (staying attached to it).</summary>
    private List<Token> SplitInternal(string text, Token word)
    {
        var tokens = new List<Token>();
        int wordStart = word.NormStart;
        int wordEnd = word.NormStart + word.NormLength;
        int wordLen = wordEnd - wordStart;

        // A word of one character or less is returned unchanged.
        if (wordLen <= 1)
        {
            tokens.Add(word);
            return tokens;
        }

        int cur = wordStart;
        int curLen = 0;
        for (int i = wordStart; i < wordEnd; i++)
        {
            char c = text[i];
            // These characters only split the word: the text before them is flushed and no token
            // is emitted for the character itself.
            if (c == '\u2014' || c == '\u2015' || c == '|' || c == '\u202A' || c == '\u202B' || c == '\u202E' || c == '\u202D' || c == '\u202C' || c == '\u200E' || c == '\u200F')
            {
                if (curLen > 0) tokens.Add(new Token(cur, curLen, cur, curLen, -1));
                cur = i + 1;
                curLen = 0;
            }
            else if (c == '/' || c == '-' || c == '&')
            {
                if (curLen > 0) tokens.Add(new Token(cur, curLen, cur, curLen, -1));
                tokens.Add(new Token(i, 1, i, 1, -1));
                cur = i + 1;
                curLen = 0;
            }
            else if (_splitApostrophe && (c == '\'' || c == '\u2019'))
            {
                // The apostrophe is counted into the current token before flushing, so "l'eau"
                // becomes "l'" and "eau".
                curLen++;
                tokens.Add(new Token(cur, curLen, cur, curLen, -1));
                cur = i + 1;
                curLen = 0;
            }
            else
            {
                curLen++;
            }
        }
        if (curLen > 0) tokens.Add(new Token(cur, curLen, cur, curLen, -1));
        return tokens;
    }

    /// <summary>Splits Hebrew grammatical prefixes (a leading ו, any of ש/מ/ל/כ/ב, and a final ה) off a word, one character at a time. A word made up entirely of prefix characters is split into single characters. Words without such prefixes pass through unchanged.</summary>
    private static List<Token> SplitPrefix(string text, Token word)
    {
        var tokens = new List<Token>();
        int wordStart = word.NormStart;
        int wordLen = word.NormLength;

        if (wordLen <= 1)
        {
            tokens.Add(word);
            return tokens;
        }

        // Peels off one character per step. ו matches only at index 0. ש/מ/ל/כ/ב match at any
        // index while the chain continues. ה matches and then ends the chain. For example, "והבית"
        // yields "ו", "ה" and "בית".
        int i = 0;
        int strippedCount = 0;
        bool stop = false;
        while (!stop)
        {
            char c = text[wordStart + i];

            bool matched = false;
            // Because of the i == 0 check, a ו later in the chain is not a prefix and stops the
            // loop.
            if (i == 0 && HebrewFront.Contains(c))
            {
                matched = true;
            }
            else if (HebrewMiddle.Contains(c))
            {
                matched = true;
            }
            else if (HebrewBack.Contains(c))
            {
                matched = true;
                stop = true;
            }
            
            if (matched)
            {
                tokens.Add(new Token(wordStart + i, 1, wordStart + i, 1, -1));
                i++;
                strippedCount++;
                // The caller only sends words of length 2 or more, so this check is the only thing
                // that keeps text[wordStart + i] inside the word.
                if (i >= wordLen)
                {
                    stop = true; // Reached the end: the entire word is prefix.
                }
            }
            else
            {
                stop = true;
            }
        }

        if (strippedCount == 0)
        {
            // With no prefix found, the incoming token is returned as it was.
            tokens.Clear();
            tokens.Add(word);
        }
        else if (strippedCount != wordLen)
        {
            // The remainder after the stripped characters becomes one token; when every character
            // was stripped, only the single-character tokens are returned.
            tokens.Add(new Token(wordStart + strippedCount, wordLen - strippedCount, wordStart + strippedCount, wordLen - strippedCount, -1));
        }

        return tokens;
    }

    private static readonly HashSet<char> HebrewFront = new() { 'ו' };
    private static readonly HashSet<char> HebrewMiddle = new() { 'ש', 'מ', 'ל', 'כ', 'ב' };
    private static readonly HashSet<char> HebrewBack = new() { 'ה' };

    private static bool IsPunctuation(char ch) => UniChar.GetCharInfo(ch).IsPunct;

    /// <summary>
    /// These symbols count as punctuation for trimming even when UniChar does not classify them as
    /// punctuation.
    /// </summary>
    private static bool IsForcedPunct(char ch) => ch == '%' || ch == '*' || ch == '+' || ch == '\\' || ch == '=' || ch == '#' || ch == '$' || ch == '\u20AC' || ch == '|';

    private static bool IsKeptPunct(char ch) => ch == '/' || ch == '-' || ch == '&';

    private static bool CompareSpan(System.ReadOnlySpan<char> sub, System.ReadOnlySpan<char> super, CaseRelation caseRelation)
    {
        // Compares sub against the start of super, one character at a time.
        if (sub.Length > super.Length) return false;
        for (int i = 0; i < sub.Length; i++)
        {
            if (!CompareChar(sub[i], super[i], caseRelation)) return false;
        }
        return true;
    }

    private static bool CompareChar(char subChar, char superChar, CaseRelation caseRelation)
    {
        // LessOrEqual lets a lowercase pattern character match either case, but an uppercase one
        // matches only uppercase: 'a' matches 'A', while 'A' does not match 'a'. GreaterOrEqual is
        // the reverse. An unrecognized relation never matches.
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
