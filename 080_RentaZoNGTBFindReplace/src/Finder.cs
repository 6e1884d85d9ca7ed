/*
 * Finds occurrences of a pattern inside term texts and reports each one as a FindMatch holding the
 * entry id, language, term index, start position and length. The three public Scan overloads
 * differ only in where the texts come from: a sequence of entries (which hands each entry to the
 * single-entry overload), a sequence of term snapshots, or the languages and terms of one entry.
 * Each passes the texts to ScanTerm, which applies the match type and uses IsWordBoundary to
 * filter whole-word candidates. All results are produced lazily, so the null and empty checks run
 * only when enumeration starts.
 */
using System;
using System.Collections.Generic;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.FindReplace
{
    public static class Finder
    {
        /// <summary>
        /// Null entries in the sequence are skipped rather than ending the scan, and an empty
        /// pattern yields nothing.
        /// </summary>
        public static IEnumerable<FindMatch> Scan(IEnumerable<Entry> entries, FindPattern pattern)
        {
            if (entries is null || pattern is null) yield break;
            if (string.IsNullOrEmpty(pattern.Text)) yield break;
            foreach (var e in entries)
            {
                if (e is null) continue;
                foreach (var m in Scan(e, pattern)) yield return m;
            }
        }
        public static IEnumerable<FindMatch> Scan(IEnumerable<TermSnapshot> terms, FindPattern pattern)
        {
            if (terms is null || pattern is null) yield break;
            if (string.IsNullOrEmpty(pattern.Text)) yield break;

            // Case-insensitive search uses OrdinalIgnoreCase, a culture-independent comparison,
            // not a culture-aware one.
            var comparison = pattern.Case == FindCase.Insensitive
                ? StringComparison.OrdinalIgnoreCase
                : StringComparison.Ordinal;

            foreach (var term in terms)
            {
                var text = term.Text ?? string.Empty;
                foreach (var (start, length) in ScanTerm(text, pattern.Text, comparison, pattern.MatchType))
                {
                    yield return new FindMatch(
                        term.EntryId,
                        term.Lang,
                        term.TermIndex,
                        start,
                        length);
                }
            }
        }
        public static IEnumerable<FindMatch> Scan(Entry entry, FindPattern pattern)
        {
            if (entry is null || pattern is null) yield break;
            if (string.IsNullOrEmpty(pattern.Text)) yield break;

            var comparison = pattern.Case == FindCase.Insensitive
                ? StringComparison.OrdinalIgnoreCase
                : StringComparison.Ordinal;

            foreach (var li in entry.Languages)
            {
                // The reported term index is the position in li.Terms, which Replacer uses later
                // to locate the term again.
                for (int termIndex = 0; termIndex < li.Terms.Length; termIndex++)
                {
                    var text = li.Terms[termIndex].Text ?? string.Empty;
                    foreach (var (start, length) in ScanTerm(text, pattern.Text, comparison, pattern.MatchType))
                    {
                        yield return new FindMatch(
                            entry.Id,
                            li.Lang,
                            termIndex,
                            start,
                            length);
                    }
                }
            }
        }

        private static IEnumerable<(int start, int length)> ScanTerm(
            string termText,
            string pattern,
            StringComparison comparison,
            FindMatchType matchType)
        {
            // An empty or null term never produces a match, not even under ExactOnly.
            if (string.IsNullOrEmpty(termText)) yield break;

            // ExactOnly compares the whole term with the pattern and reports at most one match,
            // spanning the entire text.
            if (matchType == FindMatchType.ExactOnly)
            {
                if (string.Equals(termText, pattern, comparison))
                    yield return (0, termText.Length);
                yield break;
            }

            int searchFrom = 0;
            // The loop stops once fewer characters remain than the pattern needs, so IndexOf is
            // never asked to search past the end.
            while (searchFrom <= termText.Length - pattern.Length)
            {
                int idx = termText.IndexOf(pattern, searchFrom, comparison);
                if (idx < 0) break;

                if (matchType == FindMatchType.WholeWordsOnly)
                {
                    if (!IsWordBoundary(termText, idx, pattern.Length))
                    {
                        // A rejected candidate moves the search forward by one character, so a
                        // later valid word is still found: "cat" in "concat cat" fails at 3 (left
                        // neighbour 'n') and is then found at 7.
                        searchFrom = idx + 1;
                        continue;
                    }
                }

                yield return (idx, pattern.Length);
                // Accepted matches do not overlap: "aa" in "aaaa" yields starts 0 and 2, not 1.
                searchFrom = idx + Math.Max(pattern.Length, 1);
            }
        }

        private static bool IsWordBoundary(string termText, int start, int length)
        {
            // A side counts as a boundary at the string edge or next to any character that is not
            // a letter or digit, so punctuation, spaces and underscores all separate words.
            bool leftOk = start == 0 || !char.IsLetterOrDigit(termText[start - 1]);
            int end = start + length;
            bool rightOk = end >= termText.Length || !char.IsLetterOrDigit(termText[end]);
            return leftOk && rightOk;
        }
    }
}
