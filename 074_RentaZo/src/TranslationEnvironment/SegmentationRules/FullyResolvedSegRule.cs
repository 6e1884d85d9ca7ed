using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.SegmentationRules
{
    /// <summary>
    /// Compiled form of one language's sentence rules: each rule pairs a split expression with the
    /// exception expressions that can veto a split it finds.
    /// </summary>
    public class FullyResolvedSegRule
    {
        /// <summary>
        /// Marks the split point inside a pattern; only patterns that contain it take part in
        /// segmentation.
        /// </summary>
        private static string divPattern = "#!#";

        internal List<Regex> RulesWithoutExceptions { get; private set; }

        private List<RuleWithExceptions> rules = new List<RuleWithExceptions>();

        public FullyResolvedSegRule(ListContainer sentenceRegexList)
        {
            // Works on a clone so that dropping the patterns without the marker leaves the
            // caller's list untouched.
            ListContainer regexListClone = sentenceRegexList.Clone();
            regexListClone.ClearExpressionsThatDoesNotContain(divPattern);

            RulesWithoutExceptions = new List<Regex>();

            for (int i = 0; i < regexListClone.List.Count; ++i)
            {
                RuleWithExceptions newRule = new RuleWithExceptions();

                ListContainer listContainer = (ListContainer)regexListClone.List[i];
                // The marker is removed and the text before it is grouped, so capture group 1
                // holds the part that ends up before the split.
                newRule.SentRegex = omitDivPattern((Regex)listContainer.Name, divPattern);

                for (int j = 0; j < listContainer.List.Count; ++j)
                {
                    // Split exception expressions
                    List<int> indexlist = new List<int>();
                    string reg = ((Regex)listContainer.List[j]).ToString();

                    // Looks for ")|(" joints between bracketed exceptions; the check reads
                    // reg[divIndex + 1], so the loop stops one character before the end.
                    for (int divIndex = 1; divIndex + 1 < reg.Length; ++divIndex)
                    {
                        if (reg[divIndex - 1] == ')' && reg[divIndex] == '|' && reg[divIndex + 1] == '(')
                            indexlist.Add(divIndex);

                    }

                    if (indexlist.Count > 0)
                    {
                        int last = -1;
                        for (int k = 0; k < indexlist.Count; ++k)
                        {
                            int current = indexlist[k];
                            // Each piece runs from just after the previous "|(" up to its ")". For
                            // "(a)|(b)", joints at 3 give "a" and then "b", without the outer
                            // brackets.
                            newRule.ExceptionRegexes.Add(new Regex(reg.Substring(last + 2, current - last - 3), RegexOptions.Compiled));
                            last = current;
                        }
                        // The last piece drops its closing ")". When no joint is found, the whole
                        // expression is kept as one exception, brackets and all.
                        newRule.ExceptionRegexes.Add(new Regex(reg.Substring(last + 2, reg.Length - last - 3), RegexOptions.Compiled));
                    }
                    else
                    {
                        newRule.ExceptionRegexes.Add(new Regex(reg, RegexOptions.Compiled));
                    }
                    // Documentation of the current format
                    // Regular sentence splitter expression exceptions are separated by the pattern
                    // '|' (insures that none of the exceptions matches the given text segment
                    // (0|...) bracket around each exception 
                    // ...|...|...: exceptions list separated by '|'
                    // e.g.:
                    // Sentence matching pattern: "($|\r\n)|â¥|(. )|(. )|ã|(    )|â|(ã)|â¢|[.?!]\s+"
                    // Corresponding asscosiation list = { "(. )|(. )|(ã)|ã" }
                    // Corresponding exceptions list = { "(. )", "(. )", "ã" }
                }

                for (int x = 0; x < newRule.ExceptionRegexes.Count; ++x)
                {
                    Regex exceptionRegex = newRule.ExceptionRegexes[x];

                    // An exception may hold several markers; each pass removes one and groups what
                    // comes before it.
                    while (exceptionRegex.ToString().IndexOf(divPattern) != -1)
                    {
                        exceptionRegex = omitDivPattern(exceptionRegex, divPattern);
                        newRule.ExceptionRegexes[x] = exceptionRegex;
                    }
                }

                rules.Add(newRule);
                RulesWithoutExceptions.Add(newRule.SentRegex);
            }
        }

        /// <summary>
        /// Returns the lengths of all segments of a given text.
        /// The given text will be splitted at the positions marked by the returned lengths.
        /// </summary>
        /// <param name="input">Input text</param>
        /// <returns></returns>
        public List<int> MatchPositions(string input)
        {
            // Holds split positions, each one the length of the text before a split. Every
            // position is added at most once.
            List<int> lengthList = new List<int>();

            for (int i = 0; i < rules.Count; ++i)
            {
                RuleWithExceptions rule = rules[i];

                MatchCollection mc = rule.SentRegex.Matches(input);
                for (int j = 0; j < mc.Count; ++j)
                {
                    Match m = mc[j];
                    //remove the "(...)" characters if length value is 1. This if handles ambiguous captures 
                    int len = rule.SentRegex.Replace(m.ToString(), "$1").Length;
                    string inputToMatch = input.Substring(0, m.Index + len);

                    // Several rules can agree on the same position; the first one that gets there
                    // decides it.
                    if (lengthList.Contains(inputToMatch.Length))
                        continue;

                    if (rule.ExceptionRegexes.Count == 0)
                    {
                        lengthList.Add(inputToMatch.Length);
                    }
                    else
                    {
                        //don't add the segment if there was a match with exception
                        bool add = true;
                        for (int k = 0; k < rule.ExceptionRegexes.Count; ++k)
                        {
                            List<Match> excMatches = new List<Match>();
                            List<int> offsets = new List<int>();
                            findMatches(input, rule.ExceptionRegexes[k], excMatches, offsets);

                            for (int l = 0; l < excMatches.Count; ++l)
                            {
                                Match excMatch = excMatches[l];
                                int index = excMatch.Index + offsets[l];
                                //remove the "(...)" characters if length value is 1. This if handles ambiguous captures 
                                int length = rule.ExceptionRegexes[k].Replace(excMatch.ToString(), "$1").Length;
                                // The split is dropped when its last character lies inside an
                                // exception match, end included. Example: an exception at index 5
                                // with length 3 vetoes split lengths 6 to 9.
                                if (inputToMatch.Length - 1 >= index && inputToMatch.Length - 1 <= index + length)
                                {
                                    add = false;
                                    break;
                                }
                            }
                        }

                        if (add)
                        {
                            lengthList.Add(inputToMatch.Length);
                        }
                    }
                }
            }

            // Rules are applied one after another, so positions are sorted before they are
            // returned.
            lengthList.Sort();
            return lengthList;
        }

        /// <summary>
        /// It returns the next match of the regex in the text.
        /// </summary>
        /// <param name="text">The string to match.</param>
        /// <param name="reg">It specifies the regex.</param>
        /// <param name="matchpos">It is the position of the match.</param>
        /// <returns>The next match.</returns>
        private Match findNextMatch(string text, Regex reg, ref int matchpos)
        {
            Match m = reg.Match(text);
            // An empty match counts as no match, which ends the search in findMatches.
            if (m.ToString() != "")
            {
                matchpos = m.Index;
                return m;
            }

            return null;
        }

        /// <summary>
        /// It finds the matches of the regex in the text.
        /// </summary>
        /// <param name="text">The string to match.</param>
        /// <param name="reg">It specifies the regex.</param>
        /// <param name="matches">It stores the matches.</param>
        /// <param name="offsets">It stores the offsets of the matches.</param>
        private void findMatches(string text, Regex reg, List<Match> matches, List<int> offsets)
        {
            Match m = null;
            int matchpos = 0;
            int offset = 0;
            do
            {
                m = findNextMatch(text, reg, ref matchpos);
                if (m != null)
                {
                    matches.Add(m);
                    offsets.Add(offset);

                    // The search restarts one character after the previous match start, so
                    // overlapping matches are also found; offset maps each match back to the
                    // original text.
                    text = text.Substring(matchpos + 1, text.Length - (matchpos + 1));
                    offset = offset + (matchpos + 1);
                }
            }
            while (m != null);
        }

        /// <summary>
        /// It removes the division pattern from the current expression part and
        /// groups the sub expression before it.
        /// </summary>
        /// <param name="sentRegex">The current expression part.</param>
        /// <returns>The expression part without the division pattern.</returns>
        private static Regex omitDivPattern(Regex sentRegex, string divPattern)
        {
            // Returns null when there is no marker; the constructor only calls it for patterns
            // that contain one.
            if (sentRegex.ToString().IndexOf(divPattern) == -1)
            {
                return null;
            }

            string subjectRegex1 = sentRegex.ToString().Substring(0, sentRegex.ToString().IndexOf(divPattern));
            // Takes everything after the first marker. For "a#!#b" it gives "a" before and "b"
            // after, and the result is "(a)b".
            string subjectRegex2 = sentRegex.ToString().Substring(sentRegex.ToString().IndexOf(divPattern) + divPattern.Length, sentRegex.ToString().Length - divPattern.Length - sentRegex.ToString().IndexOf(divPattern));

            // A leading anchor stays outside the group, so "^a#!#b" becomes "^(a)b" and keeps its
            // anchor.
            if (subjectRegex1.Length > 0 && subjectRegex1[0] == '^')
            {
                subjectRegex1 = subjectRegex1.Substring(1, subjectRegex1.Length - 1);
                subjectRegex1 = "^(" + subjectRegex1 + ")";
            }

            else if (subjectRegex1.Length != 0)
                subjectRegex1 = '(' + subjectRegex1 + ')';

            Regex newReg = new Regex(subjectRegex1 + subjectRegex2);

            return newReg;
        }

        /// <summary>
        /// One sentence split expression together with the exception expressions that can veto its
        /// matches.
        /// </summary>
        private class RuleWithExceptions
        {
            public Regex SentRegex;
            public List<Regex> ExceptionRegexes = new List<Regex>();
        }
    }
}
