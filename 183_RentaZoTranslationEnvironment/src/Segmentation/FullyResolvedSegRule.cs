/*
 * Turns segmentation rules into regexes and uses them to find the positions in a text where
 * segments split. In each rule expression a "#!#" marker stands for the split point: the
 * constructor strips it out and wraps the text before it in the first capture group, so the split
 * falls at the match start plus the length of that group. Each rule's exceptions are broken into
 * separate regexes in the same form. MatchPositions accepts a rule split unless an exception match
 * ends exactly at the same position.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RentaZo.TranslationEnvironment.Segmentation
{
    class FullyResolvedSegRule
    {
        /// <summary>
        /// Pairs one sentence regex with the exception regexes that can cancel its splits.
        /// </summary>
        private class RuleWithExceptions
        {
            public System.Text.RegularExpressions.Regex SentRegex;
            public List<System.Text.RegularExpressions.Regex> ExceptionRegexes = new List<Regex>();
        }

        private List<RuleWithExceptions> rules = new List<RuleWithExceptions>();

        /// <summary>
        /// Marks where a segment break falls inside an expression; omitDivPattern removes it and
        /// makes everything before it capture group 1.
        /// </summary>
        private static string divPattern = "#!#"; // since # is allowed, this one should do

        public FullyResolvedSegRule(ListContainer sentenceRegexList)
        {
            ListContainer lc = sentenceRegexList.Clone();
            lc.ClearExpressionsThatDoesNotContain(divPattern);
            for (int i = 0; i < lc.List.Count; ++i)
            {
                RuleWithExceptions row = new RuleWithExceptions();
                ListContainer l2 = (ListContainer)lc.List[i];
                // The marker is removed and the text before it becomes group 1. For example
                // "\.#!#\s" becomes "(\.)\s", and "^abc#!#d" becomes "^(abc)d".
                row.SentRegex = omitDivPattern((Regex)l2.Name, divPattern);
                for (int j = 0; j < l2.List.Count; ++j)
                {
                    List<int> patCopy = new List<int>();
                    string pat = ((Regex)l2.List[j]).ToString();
                    for (int k = 1; k + 1 < pat.Length; ++k)
                    {
                        // Each ")|(" boundary marks where one exception group ends and the next
                        // begins. Because the loop reads pat[k+1], it stops one character before
                        // the end.
                        if (pat[k-1] == ')' && pat[k] == '|' && pat[k+1] == '(')
                        {
                            patCopy.Add(k); 
                        }
                    }
                    // When ")|(" boundaries were found, the pattern is cut into one regex per
                    // alternative, with the outer parentheses of each removed. A pattern with no
                    // such boundary is kept whole.
                    if (patCopy.Count > 0)
                    {
                        int lk = -1;
                        for (int m = 0; m < patCopy.Count; ++m)
                        {
                            int k = patCopy[m];
                            // Worked example for "(a)|(b)|(c)", with patCopy = [3, 7]. With lk =
                            // -1 it takes Substring(1, 1) = "a". With lk = 3 it takes Substring(5,
                            // 1) = "b".
                            row.ExceptionRegexes.Add(new Regex(pat.Substring(lk + 2, k - lk - 3), RegexOptions.Compiled));
                            lk = k;
                        }
                        // The last alternative runs from after the last "|(" up to, but not
                        // including, the closing parenthesis. In the example this is Substring(9,
                        // 11 - 7 - 3 = 1) = "c".
                        row.ExceptionRegexes.Add(new Regex(pat.Substring(lk + 2, pat.Length - lk - 3), RegexOptions.Compiled));
                    }
                    else
                    {
                        row.ExceptionRegexes.Add(new Regex(pat, RegexOptions.Compiled));
                    }
                }
                // since now it contains also the divPattern...
                for (int j = 0; j < row.ExceptionRegexes.Count; ++j)
                {
                    Regex pat = row.ExceptionRegexes[j];
                    // omitDivPattern replaces only the first marker on each call, so it repeats
                    // until none is left. It returns null when there is no marker, which is why
                    // the loop checks first.
                    while (pat.ToString().IndexOf(divPattern) != -1)
                    {
                        pat = omitDivPattern(pat, divPattern);
                        row.ExceptionRegexes[j] = pat;
                    }
                }
                rules.Add(row);
            }
        }

        /// <summary>
        /// Returns each accepted split offset once, in ascending order, gathered from every rule's
        /// matches.
        /// </summary>
        public List<int> MatchPositions(string input)
        {
            List<int> splitPoints = new List<int>();
            for (int i = 0; i < rules.Count; ++i)
            {
                RuleWithExceptions row = rules[i];
                MatchCollection mc = row.SentRegex.Matches(input);
                for (int j = 0; j < mc.Count; ++j)
                {
                    Match m = mc[j];
                    // The matched text is matched again and reduced to group 1, whose length is
                    // the distance from the match start to the split point.
                    int sentLen = row.SentRegex.Replace(m.ToString(), "$1").Length;
                    string whatever = input.Substring(0, m.Index + sentLen);
                    // A position already accepted by an earlier match or rule is not tested again.
                    if (splitPoints.Contains(whatever.Length))
                    {
                        continue;
                    }
                    if (row.ExceptionRegexes.Count == 0)
                    {
                        splitPoints.Add(whatever.Length);
                        continue;
                    }
                    bool isExceptionOk = true;
                    for (int k = 0; k < row.ExceptionRegexes.Count; ++k)
                    {
                        List<Match> matches = new List<Match>();
                        List<int> offsets = new List<int>();
                        // Every exception match is collected, including overlapping ones, along
                        // with the offset that maps it back to its position in the whole input.
                        findMatches(input, row.ExceptionRegexes[k], matches, offsets);
                        for (int l = 0; l < matches.Count; ++l)
                        {
                            Match match = matches[l];
                            int onOffsettedGlobalYetInverseOrderMatchPosition = match.Index + offsets[l];
                            string exceptionToTest = row.ExceptionRegexes[k].Replace(match.ToString(), "$1"); // 1st group is the char to remove, the second one is the item of the exceptions
                            // An exception cancels the split when its group 1 ends exactly at the
                            // split. Example: rule "(\.)\s" on "Mr. X" splits at 0+1+2 = 3.
                            // Exception "(Mr\.)\s" matches at 0 with "Mr." of length 3, so 0+3 = 3
                            // and the split is dropped.
                            if (onOffsettedGlobalYetInverseOrderMatchPosition + exceptionToTest.Length == whatever.Length)
                            {
                                isExceptionOk = false;
                                break;
                            }
                        }
                    }
                    if (isExceptionOk)
                    {
                        splitPoints.Add(whatever.Length);
                    }
                }
            }
            // Positions come from several rules in rule order, so they are sorted before being
            // returned.
            splitPoints.Sort();
            return splitPoints;
        }

        /// <summary>
        /// A failed match and a zero-length match both come back as null, and either one ends the
        /// search in findMatches.
        /// </summary>
        private Match findNextMatch(string text, Regex reg, ref int matchpos)
        {
            Match nextmatch = reg.Match(text);
            if (nextmatch.ToString() != String.Empty)
            {
                matchpos = nextmatch.Index;
                return nextmatch;
            }
            return null;
        }

        /// <summary>
        /// Searches again one character after the start of each match by cutting the text there.
        /// This finds overlapping matches. The running offset counts the characters cut off, which
        /// turns each Match.Index back into a position in the original text.
        /// </summary>
        private void findMatches(string text, Regex reg, List<Match> matches, List<int> offsets)
        {
            Match nextmatch = null;
            int matchpos = 0;
            int offset = 0;
            do
            {
                nextmatch = findNextMatch(text, reg, ref matchpos);
                if (nextmatch != null)
                {
                    matches.Add(nextmatch);
                    offsets.Add(offset);
                    text = text.Substring(matchpos + 1, text.Length - (matchpos + 1));
                    // Example: a match at 4 cuts 5 characters. A following match at index 2 of the
                    // shortened text then lies at 2 + 5 = 7 overall.
                    offset += matchpos + 1;
                }
            }
            while (nextmatch != null);
        }

        /// <summary>
        /// Returns null when the marker is absent; otherwise it returns a regex whose group 1 is
        /// the text before the first marker.
        /// </summary>
        private static Regex omitDivPattern(Regex sentRegex, string divPattern)
        {
            int ix = sentRegex.ToString().IndexOf(divPattern);
            if (ix == -1)
                return null;
            string prefix = sentRegex.ToString().Substring(0, ix);
            string postfix = sentRegex.ToString().Substring(ix + divPattern.Length, sentRegex.ToString().Length - divPattern.Length - ix);
            // A leading anchor is kept outside the new group so the pattern stays anchored.
            if (prefix.Length > 0 && prefix[0] == '^')
            {
                prefix = prefix.Substring(1, prefix.Length - 1); // so it doesnt become (^(abc))
                prefix = "^(" + prefix + ")";
            }
            else if (prefix.Length > 0)
            {
                prefix = "(" + prefix + ")";
            }
            return new Regex(prefix + postfix);
        }
    }
}
