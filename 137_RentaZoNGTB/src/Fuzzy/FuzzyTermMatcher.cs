using System;
using System.Collections.Generic;
using RentaZo.NGTB.Model;


namespace RentaZo.NGTB.Fuzzy;

/// <summary>
/// Per-query fuzzy term matcher. Runs the Levenshtein DP for each
/// (term, segment) pair, maps each match back to segment word boundaries,
/// applies the compound-word check and the punctuation fixup, and emits
/// one <see cref="FuzzyHit"/> per surviving match (rate 0-100).
/// </summary>
internal static class FuzzyTermMatcher
{
    /// <summary>
    /// One word boundary slice as (start, length) pairs into the segment
    /// string.
    /// </summary>
    public readonly struct WordSpan
    {
        public readonly int Start;
        public readonly int Length;
        public WordSpan(int start, int length) { Start = start; Length = length; }
    }


    /// <summary>
    /// Compute all fuzzy hits of one term against one segment. Returns an
    /// empty list when the segment has no match at or above the
    /// <see cref="LevenshteinSettings.MinMatchRate"/>.
    /// </summary>
    /// <param name="segmentNorm">normalized segment text.</param>
    /// <param name="segmentWords">word slices over the same normalized
    /// segment string.</param>
    /// <param name="termNorm">normalized term text; used for the compound
    /// length check and the punctuation fixup.</param>
    /// <param name="termFolded">folded term text that the Levenshtein
    /// calculator compares against the segment.</param>
    /// <param name="termWordCount">number of words in the term (0 if
    /// <paramref name="termNorm"/> is empty). Used for the compound check.</param>
    /// <param name="settings">per-language Levenshtein configuration.</param>
    /// <param name="workspace">shared matrix scratch buffer; reused across calls.</param>
    public static List<FuzzyHit> MatchTerm(
        ReadOnlySpan<char> segmentNorm,
        IReadOnlyList<WordSpan> segmentWords,
        ReadOnlySpan<char> termNorm,
        ReadOnlySpan<char> termFolded,
        int termWordCount,
        LevenshteinSettings settings,
        SellersWorkspace workspace)
    {
        var hits = new List<FuzzyHit>();
        // Segments shorter than 3 chars never produce hits, whatever the term.
        if (segmentNorm.Length < 3) return hits;
        // A term with more words than the segment cannot cover a word window, so it is skipped.
        if (termWordCount > segmentWords.Count) return hits;
        var termNormLen = termNorm.Length;

        // At most 64 raw alignments per (term, segment) pair are examined; further ones are
        // dropped.
        Span<FuzzyHit> matches = stackalloc FuzzyHit[64];
        int matchCount = LevenshteinCalculator.CollectMatches(segmentNorm, termFolded, settings, workspace, matches);

        var segWindowStart = 0;

        for (int k = 0; k < matchCount; k++)
        {
            int matchStart = matches[k].Offset;
            int matchLength = matches[k].Length;
            int matchRate = matches[k].MatchRate;

            // Matches arrive in ascending end-column order, and the window search resumes after
            // the previous window, so a match overlapping an already consumed word is mapped onto
            // later words.
            if (!FindSegmentWindow(segmentWords, matchStart, matchLength, ref segWindowStart, out int segWindowEnd))
                break;

            // The match is widened to whole word boundaries before rating.
            int newMatchStart = segmentWords[segWindowStart].Start;
            int newMatchLength = segmentWords[segWindowEnd].Start + segmentWords[segWindowEnd].Length - newMatchStart;
            int newMatchRate = matchRate;

            bool compositaSplit = false;
            int outStart, outLength;
            if (settings.CompositaCheck
                && segWindowStart == segWindowEnd
                && termWordCount == 1
                && newMatchLength >= termNormLen + settings.MinWordLength
                && termNormLen >= settings.MinWordLength)
            {
                // Chars of the compound before and after the match. For a 12-char word, a term of
                // length 5 and a match starting 7 chars in, startOffset is 7 and endOffset is 0;
                // with MinWordLength 5 that counts as a split.
                int startOffset = matchStart - newMatchStart;
                int endOffset = newMatchLength - termNormLen - startOffset;
                if (startOffset >= settings.MinWordLength || endOffset >= settings.MinWordLength)
                {
                    // A compound split keeps the raw match span, not the whole word.
                    outStart = matchStart;
                    outLength = matchLength;
                    compositaSplit = true;
                }
                else
                {
                    outStart = newMatchStart;
                    outLength = newMatchLength;
                }
            }
            else
            {
                outStart = newMatchStart;
                outLength = newMatchLength;
            }

            if (!compositaSplit)
            {
                // The rate is recomputed against the whole-word window, so a high substring rate
                // can fall below the threshold once surrounding letters are included.
                newMatchRate = LevenshteinCalculator.CalculateMatchRate(
                    segmentNorm.Slice(newMatchStart, newMatchLength),
                    termFolded,
                    settings);
            }

            if (newMatchRate >= settings.MinMatchRate)
            {
                // Compound splits always report a fixed rate of 50, even though the threshold test
                // used the raw match rate.
                int hitMatchRate = compositaSplit ? 50 : newMatchRate;
                bool fixupDrop = FixupTermsWithPunctuation(termNorm, segmentNorm, ref outStart, ref outLength);
                // Only exact (rate 100) hits are dropped when the punctuation does not line up;
                // fuzzy hits are kept either way.
                if (!fixupDrop || newMatchRate != 100)
                    hits.Add(new FuzzyHit(outStart, outLength, hitMatchRate));
            }

            // The next match's window search starts after this window, so words are never shared
            // between two hits.
            segWindowStart = segWindowEnd + 1;
        }

        return hits;
    }

    /// <summary>
    /// Find the segment word window that the match covers. Returns false when
    /// no words remain from <paramref name="segWindowStart"/> on. The window
    /// starts at the first word ending after the match start and ends at the
    /// first word at which the window spans the match length.
    /// </summary>
    internal static bool FindSegmentWindow(
        IReadOnlyList<WordSpan> segmentWords,
        int matchStart,
        int matchLength,
        ref int segWindowStart,
        out int segWindowEnd)
    {
        int count = segmentWords.Count;
        segWindowEnd = 0;
        // An exhausted word list ends the caller's loop.
        if (segWindowStart >= count) return false;

        for (int i = segWindowStart; i < count; i++)
        {
            // The first word whose end lies past the match start opens the window, even if the
            // match starts inside that word.
            if (segmentWords[i].Start + segmentWords[i].Length > matchStart)
            {
                segWindowStart = i;
                int wordStart = segmentWords[segWindowStart].Start;
                for (int j = segWindowStart; j < count; j++)
                {
                    // The window is measured from the start of its first word, so it ends at the
                    // first word where that length reaches the match length.
                    if (segmentWords[j].Start + segmentWords[j].Length - wordStart >= matchLength)
                    {
                        segWindowEnd = j;
                        return true;
                    }
                }
                // When the words run out before the match length is covered, the window is clamped
                // to the last word.
                segWindowEnd = count - 1;
                return true;
            }
        }

        // A match starting after every remaining word maps onto the last word alone.
        segWindowStart = count - 1;
        segWindowEnd = count - 1;
        return true;
    }

    /// <summary>
    /// Punctuation fixup for batch fuzzy match: when the term ends with
    /// punctuation and the segment carries the same punctuation right after
    /// the match, fold the punctuation into the match span.
    ///
    /// <para><c>.</c>, <c>!</c>, and <c>?</c> behave identically;
    /// <c>"</c> has a stronger rule that expands the match to swallow a
    /// paired opening quote so the surfaced snippet still reads as a
    /// quoted phrase.</para>
    /// </summary>
    /// <returns>
    /// True when the segment does not carry the term's punctuation around
    /// the match; the caller then drops an otherwise exact hit.
    /// </returns>
    internal static bool FixupTermsWithPunctuation(
        ReadOnlySpan<char> termNorm,
        ReadOnlySpan<char> segmentNorm,
        ref int matchStart,
        ref int matchLength)
    {
        if (termNorm.Length == 0) return false;
        var last = termNorm[termNorm.Length - 1];
        if (last != '.' && last != '!' && last != '?' && last != '"')
            return false;

        // A term ending in a quote only qualifies when it also starts with one.
        if (last == '"' && termNorm[0] != '"')
            return false; // a closing quote without an opening quote gets no fixup

        // No char after the match: the caller drops the hit if it was exact.
        if (matchStart + matchLength >= segmentNorm.Length) return true;
        if (segmentNorm[matchStart + matchLength] != last) return true;

        if (last != '"')
        {
            // For . ! ? only the following char is absorbed.
            matchLength += 1;
            return false;
        }

        // A quote additionally needs the same quote directly before the match; the span then grows
        // by one char on each side.
        if (matchStart <= 0) return true;
        if (segmentNorm[matchStart - 1] != last) return true;
        matchStart -= 1;
        matchLength += 2;
        return false;
    }
}
