/*
 * Turns segmentation rules held in nested ListContainers into compiled Regex objects, and converts
 * rule lists to and from pipe-joined strings. On the regex path each pattern first gets
 * parentheses around its #...# spans. Then each extension name in it is expanded into one variant
 * per escaped value, or removed when it has no values, and only variants free of every name are
 * compiled. Failed compilation surfaces as InvalidSegmentationException. SplitTransform works in
 * the opposite direction to the two Concat methods and uses the same brackets flag, while a
 * separate check rejects rules where a group followed by '*' or '+' already contains one.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using RentaZo.TranslationEnvironment.SegmentationRules;

namespace RentaZo.TranslationEnvironment.Common
{
    [Serializable]
    public class RulePreprocesser
    {
        /// <summary>
        /// Each entry of matchPatterns is a ListContainer with a pattern in Name and companion
        /// patterns in List. The result keeps that shape, with Regex objects compiled using
        /// regexOptions.
        /// </summary>
        public ListContainer CreateRegexList(ListContainer matchPatterns, ListContainer regexExtensionNames, bool caseSensitiveAbbr, RegexOptions regexOptions)
        {
            var regexList = new ListContainer { Name = matchPatterns.Name };
            // When regexExtensionNames has no Names, the patterns are compiled exactly as written,
            // with no # bracketing, escaping or expansion.
            if (regexExtensionNames.Names.Count == 0)
            {
                for (var i = 0; i < matchPatterns.List.Count; i++)
                {
                    var inner = (ListContainer)matchPatterns.List[i];
                    var regexInner = new ListContainer { Name = CreateRegexOrThrowException(inner.Name.ToString(), regexOptions) };
                    for (var j = 0; j < inner.List.Count; j++)
                    {
                        regexInner.Add(CreateRegexOrThrowException(inner.List[j].ToString(), regexOptions));
                    }
                    regexList.Add(regexInner, inner.Name);
                }
                return regexList;
            }

            var first = new ArrayList();
            var second = new ArrayList();
            var regex = new ListContainer();

            for (var i = 0; i < matchPatterns.List.Count; i++)
            {
                var oneList = (ListContainer)matchPatterns.List[i];
                // Brackets are inserted before expansion, so an odd number of '#' makes
                // insertBrackets throw a plain Exception here rather than
                // InvalidSegmentationException.
                first = preProcess(insertBrackets(oneList.Name.ToString()), regexExtensionNames, caseSensitiveAbbr);
                if (oneList.List.Count != 0)
                {
                    // Entries form a cross product: for each List item and each Name variant there
                    // is one entry named by that variant, holding every variant of that item.
                    // Example: 2 Name variants and 3 single-variant items give 6 entries.
                    for (var k = 0; k < oneList.List.Count; k++)
                    {
                        second = preProcess(insertBrackets(oneList.List[k].ToString()), regexExtensionNames, caseSensitiveAbbr);
                        for (var l = 0; l < first.Count; l++)
                        {
                            regex = new ListContainer { Name = CreateRegexOrThrowException((string)first[l], regexOptions) };
                            for (var m = 0; m < second.Count; m++)
                            {
                                regex.Add(CreateRegexOrThrowException((string)second[m], regexOptions));
                            }
                            regexList.Add(regex, oneList.Name);
                        }
                    }
                }
                else
                {
                    // A rule with no List items still yields one item-less entry per Name variant.
                    for (var k = 0; k < first.Count; k++)
                    {
                        regex = new ListContainer { Name = CreateRegexOrThrowException((string)first[k], regexOptions) };
                        regexList.Add(regex, oneList.Name);
                    }
                }
            }

            return regexList;
        }

        /// <summary>
        /// Any exception from the Regex constructor, such as one for a malformed pattern, is
        /// replaced by InvalidSegmentationException, so callers see one exception type whatever the
        /// cause.
        /// </summary>
        private Regex CreateRegexOrThrowException(string pattern, RegexOptions options)
        {
            try
            {
                var regex = new Regex(pattern, options);
                return regex;
            }
            catch
            {
                throw new InvalidSegmentationException();
            }
        }

        /// <summary>
        /// Applies the extensions in list order to one working list, which starts as the single
        /// expression and is grown or edited in place. After each extension, entries containing no
        /// extension name at all are copied to results once each, in the order found. An empty
        /// result for a Name means CreateRegexList adds no entry for that rule.
        /// </summary>
        private ArrayList preProcess(string expression, ListContainer regexExtensionNames, bool caseSensAbbr)
        {
            var results = new ArrayList();
            var replaceResult = new ArrayList();
            replaceResult.Add(expression);
            for (var i = 0; i < regexExtensionNames.List.Count; i++)
            {
                var inner = (ListContainer)regexExtensionNames.List[i];
                if (inner.List.Count != 0)
                    replaceResult = replaceAll(replaceResult, (string)inner.Name, inner.List, caseSensAbbr);
                else
                    replaceResult = removeAll(replaceResult, (string)inner.Name);

                for (var j = 0; j < replaceResult.Count; j++)
                {
                    if (isFullyPreProcessed((string)replaceResult[j], regexExtensionNames) && !results.Contains(replaceResult[j]))
                    {
                        results.Add(replaceResult[j]);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Handles an extension with no values by deleting each '(' + name + ')' in place. An
        /// occurrence not directly wrapped in parentheses stays, which keeps that expression out of
        /// the results.
        /// </summary>
        private ArrayList removeAll(ArrayList expressions, string regexName)
        {
            for (var i = 0; i < expressions.Count; i++)
            {
                var actualExpression = (string)expressions[i];
                actualExpression = actualExpression.Replace("(" + regexName + ")", "");
                expressions[i] = actualExpression;
            }
            return expressions;
        }

        /// <summary>
        /// Appends to expressions, in place, a copy of each entry with the first occurrence of
        /// oldValue replaced by each escaped value in turn. The loop re-reads Count, so copies are
        /// expanded again until one lacks the name. Example with caseSensAbbr true: [A(N)B] with N
        /// mapped to x and y becomes [A(N)B, A(x)B, A(y)B] and stops at A(x)B.
        /// </summary>
        private ArrayList replaceAll(ArrayList expressions, string oldValue, ArrayList newValues, bool caseSensAbbr)
        {
            var pos = 0;
            for (var i = 0; i < expressions.Count; i++)
            {
                var actualExpression = (string)expressions[i];
                for (var j = 0; j < newValues.Count; j++)
                {
                    var actualNewValue = (string)newValues[j];
                    actualNewValue = replaceRegex(actualNewValue);
                    if (!caseSensAbbr)
                        actualNewValue = "(?i)" + actualNewValue + "(?-i)";
                    pos = actualExpression.IndexOf(oldValue);
                    // The call returns at the first entry, in list order, that lacks the name,
                    // leaving entries after it unexpanded. Entries still holding the name are
                    // dropped later by isFullyPreProcessed.
                    if (pos == -1)
                        return expressions;
                    var newExpression = actualExpression.Substring(0, pos) + actualNewValue + actualExpression.Substring(pos + oldValue.Length, actualExpression.Length - (pos + oldValue.Length));
                    expressions.Add(newExpression);
                }
            }
            return replaceAll(expressions, oldValue, newValues, true);
        }

        private bool isFullyPreProcessed(string processionResult, ListContainer regexExtensionNames)
        {
            for (var i = 0; i < regexExtensionNames.List.Count; i++)
            {
                var inner = (ListContainer)regexExtensionNames.List[i];
                if (processionResult.IndexOf((string)inner.Name) != -1) return false;
            }
            return true;
        }

        private string DeescapePipes(string input) => input.Replace(@"\|", "|");

        /// <summary>
        /// Splits each item of every inner container into its '|'-separated parts, keeping each
        /// container's Name. With brackets, only ')|(' separates, and the outer parentheses of each
        /// part are removed. Otherwise any '|' not after a backslash separates. Split parts have
        /// escaped pipes turned back into '|'.
        /// </summary>
        public ListContainer SplitTransform(ListContainer mainList, bool brackets)
        {
            var result = new ListContainer();
            var tempList = new ListContainer();
            for (var i = 0; i < mainList.List.Count; i++)
            {
                var inner = (ListContainer)mainList.List[i];
                tempList = new ListContainer { Name = inner.Name };
                for (var j = 0; j < inner.List.Count; j++)
                {
                    var context = inner.List[j].ToString();
                    var pipePositions = new ArrayList();
                    if (brackets)
                    {
                        for (var k = 1; k < context.Length - 1; k++)
                        {
                            if (context[k - 1] == ')' && context[k] == '|' && context[k + 1] == '(')
                            {
                                pipePositions.Add(k);
                            }
                        }
                        if (pipePositions.Count > 0)
                        {
                            var pos = -1;
                            for (var k = 0; k < pipePositions.Count; k++)
                            {
                                int pp = (int)pipePositions[k];
                                // Each part runs from two past the previous pipe to two before
                                // this one, dropping '(' and ')'. Example: (a)|(b) has its pipe at
                                // 3, giving Substring(1, 1) = a, then Substring(5, 1) = b.
                                tempList.Add(DeescapePipes(context.Substring(pos + 2, pp - pos - 3)));
                                pos = pp;
                            }
                            tempList.Add(DeescapePipes(context.Substring(pos + 2, context.Length - pos - 3)));
                        }
                        else
                        {
                            // With no separator the item is kept whole, parentheses and escaped
                            // pipes included.
                            tempList.Add(context);
                        }
                    }
                    else
                    {
                        // A pipe at the first or last index is never a separator. Example: a|b\|c
                        // gives a and b|c.
                        for (var k = 1; k < context.Length - 1; k++)
                        {
                            if (context[k] == '|' && context[k - 1] != '\\')
                            {
                                pipePositions.Add(k);
                            }
                        }
                        if (pipePositions.Count > 0)
                        {
                            var pos = -1;
                            for (var k = 0; k < pipePositions.Count; k++)
                            {
                                int pp = (int)pipePositions[k];
                                tempList.Add(DeescapePipes(context.Substring(pos + 1, pp - pos - 1)));
                                pos = pp;
                            }
                            tempList.Add(DeescapePipes(context.Substring(pos + 1, context.Length - pos - 1)));
                        }
                        else
                        {
                            tempList.Add(DeescapePipes(context));
                        }
                    }
                }
                result.Add(tempList, tempList.Name);
            }
            return result;
        }

        string EscapePipes(string input) => input.Replace("|", @"\|");

        /// <summary>
        /// Joins one container's items with '|' after escaping pipes inside each item. With
        /// brackets and at least two items, each item is parenthesised first. Example: a|x and b
        /// with brackets give (a\|x)|(b).
        /// </summary>
        public ListContainer ConcatTransformChildList(ListContainer childList, bool brackets)
        {
            ListContainer result = new ListContainer();
            result.Name = childList.Name;
            string tempString = "";
            for (int j = 0; j < childList.List.Count; j++)
            {
                var context = EscapePipes(childList.List[j].ToString());
                if ((childList.List.Count >= 2) & brackets)
                {
                    tempString += "(" + context + ")" + "|";
                }
                else
                {
                    tempString += context + "|";
                }
            }
            if (tempString.Length != 0)
            {
                tempString = tempString.Substring(0, tempString.Length - 1);
                result.Add(tempString);
            }
            return result;
        }

        /// <summary>
        /// Does the same for every inner container, except that pipes inside an item are escaped
        /// only when that item is not parenthesised. Each output container holds at most one joined
        /// string.
        /// </summary>
        public ListContainer ConcatTransform(ListContainer mainList, bool brackets)
        {
            var result = new ListContainer();
            var tempList = new ListContainer();
            for (var i = 0; i < mainList.List.Count; i++)
            {
                var inner = (ListContainer)mainList.List[i];
                tempList = new ListContainer { Name = inner.Name };
                var tempString = "";
                for (var j = 0; j < inner.List.Count; j++)
                {
                    var context = inner.List[j].ToString();
                    if ((inner.List.Count >= 2) & brackets)
                    {
                        tempString += "(" + context + ")" + "|";
                    }
                    else
                    {
                        tempString += EscapePipes(context) + "|";
                    }
                }
                if (tempString.Length != 0)
                {
                    tempString = tempString.Substring(0, tempString.Length - 1);
                    tempList.Add(tempString);
                }
                result.Add(tempList, tempList.Name);
            }
            return result;
        }

        /// <summary>
        /// Backslash-escapes each listed character unless it is written as #c#, which ends up as
        /// the bare character c. Example: e.g. becomes e\.g\., while #.# becomes #\.#, is restored
        /// to #.# and ends as a plain dot. Characters not listed, such as '\', '|' and '^', pass
        /// through.
        /// </summary>
        string replaceRegex(string input)
        {
            var result = input;
            var replaceValues = new ArrayList();
            replaceValues.Add("+");
            replaceValues.Add("-");
            replaceValues.Add(".");
            replaceValues.Add("?");
            replaceValues.Add("!");
            replaceValues.Add("*");
            replaceValues.Add(":");
            replaceValues.Add(",");
            replaceValues.Add(";");
            replaceValues.Add("$");
            replaceValues.Add(")");
            replaceValues.Add("(");
            replaceValues.Add("}");
            replaceValues.Add("{");
            replaceValues.Add("]");
            replaceValues.Add("[");
            foreach (string token in replaceValues)
            {
                result = result.Replace(token, "\\" + token);
                result = result.Replace("#\\" + token + "#", "#" + token + "#");
                result = result.Replace("#" + token + "#", token);
            }

            return result;
        }

        string replaceHashAt(string input, int pos, bool start)
        {
            var result = input;
            if (start)
                result = input.Substring(0, pos) + "(" + input.Substring(pos, result.Length - pos);
            else
                result = input.Substring(0, pos + 1) + ")" + input.Substring(pos + 1, result.Length - pos - 1);
            return result;
        }

        /// <summary>
        /// The 1st, 3rd, 5th ... '#' go to startList and the 2nd, 4th, 6th ... to endList, so pairs
        /// never nest. An odd count throws.
        /// </summary>
        void findHashPairs(string input, ref ArrayList startList, ref ArrayList endList)
        {
            var even = true;
            for (var i = 0; i < input.Length; i++)
            {
                if (input[i] == '#' & even)
                {
                    startList.Add(i);
                    even = !even;
                }
                else if (input[i] == '#' && !even)
                {
                    endList.Add(i);
                    even = !even;
                }
            }
            if (!even) throw new Exception("Invalid segmentation rule, even number of # characters occur.");
        }

        /// <summary>
        /// Wraps each #...# span in parentheses unless '(' directly precedes it and ')' directly
        /// follows it. Positions come from the unmodified input, so deviation counts the characters
        /// already inserted. Example: a#X#b has the pair (1, 3) and becomes a(#X#b, then a(#X#)b.
        /// </summary>
        string insertBrackets(string input)
        {
            var result = input;
            var startList = new ArrayList();
            var endList = new ArrayList();
            findHashPairs(input, ref startList, ref endList);
            var deviation = 0;
            for (var i = 0; i < startList.Count; i++)
            {
                var start = (int)startList[i];
                var end = (int)endList[i];
                // A span at either end of the string is always wrapped, and the || order keeps
                // start - 1 and end + 1 within the string.
                if (start == 0 || end == input.Length - 1 || input[start - 1] != '(' || input[end + 1] != ')')
                {
                    result = replaceHashAt(result, start + deviation, true);
                    deviation++;
                    result = replaceHashAt(result, end + deviation, false);
                    deviation++;
                }
            }
            return result;
        }

        struct pair
        {
            public int pos1;
            public int pos2;
        }

        /// <summary>
        /// Matches unescaped parentheses into position pairs, innermost first. An unmatched ")" is
        /// ignored. A "(" at index 0 is recorded as well, since scanning starts at 0.
        /// </summary>
        void findPairs(string input, ArrayList pairs)
        {
            // Open positions act as a stack, so each unescaped ')' takes the last unmatched '('.
            // Any '(' still open at the end forms no pair.
            var openingParens = new ArrayList();
            pair actualPair;
            for (var i = 0; i < input.Length; i++)
            {
                // A parenthesis directly after a backslash counts as escaped and is skipped.
                if (((input[i] == '(') && (i == 0 || input[i - 1].ToString() != @"\")))
                {
                    openingParens.Add(i);
                    continue;
                }
                if ((input[i] == ')') && i > 0 && input[i - 1].ToString() != @"\")
                {
                    var index = openingParens.Count - 1;
                    if (index >= 0 && index <= openingParens.Count - 1)
                    {
                        actualPair = new pair();
                        actualPair.pos1 = (int)openingParens[index];
                        actualPair.pos2 = i;
                        pairs.Add(actualPair);
                        openingParens.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Records the index of each character equal to a notAllowed entry, ignoring case under the
        /// invariant culture. Each character is compared as a one-character string, so only
        /// single-character entries can match.
        /// </summary>
        void findNotAllowed(string input, string[] notAllowed, ArrayList notAllowedList)
        {
            for (var i = 0; i < input.Length; i++)
            {
                for (var j = 0; j < notAllowed.Length; j++)
                {
                    if (input[i].ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture) == notAllowed[j].ToLower(System.Globalization.CultureInfo.InvariantCulture))
                    {
                        notAllowedList.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when SegmentationRule.IsValidExpression does. It also returns false when a
        /// notAllowed character directly follows a ')' whose group contains any notAllowed string.
        /// Example: (a+)* fails because '*' at 4 follows the group (0, 3) holding a+, while (ab)*
        /// and a+ pass.
        /// </summary>
        bool isSegmentationRuleAllowed(string input, string[] notAllowed)
        {
            if (!SegmentationRule.IsValidExpression(input))
            {
                return false;
            }

            var pairs = new ArrayList();
            pair actualPair = new pair();
            var notAllowedList = new ArrayList();
            findNotAllowed(input, notAllowed, notAllowedList);
            findPairs(input, pairs);
            var found = false;
            for (var i = 0; i < notAllowedList.Count; i++)
            {
                var n = (int)notAllowedList[i];
                found = false;
                for (var j = 0; j < pairs.Count && !found; j++)
                {
                    actualPair = (pair)pairs[j];
                    if (actualPair.pos2 == n - 1)
                    {
                        found = true;
                    }
                }
                if (found)
                {
                    // The group text includes nested groups, so ((a+))* fails as well.
                    var inner = input.Substring(actualPair.pos1 + 1, actualPair.pos2 - actualPair.pos1 - 1);
                    for (var j = 0; j < notAllowed.Length; j++)
                    {
                        if (inner.IndexOf(notAllowed[j]) != -1)
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Tests only each inner container's Name, not its List items, against '*' and '+', and
        /// stops at the first failure. An empty input gives true.
        /// </summary>
        public bool IsEverySegmentationRuleAllowed(ListContainer input)
        {
            var notAllowed = new string[2];
            notAllowed[0] = "*";
            notAllowed[1] = "+";
            for (var i = 0; i < input.List.Count; i++)
            {
                var inner = (ListContainer)input.List[i];
                if (!isSegmentationRuleAllowed(inner.Name.ToString(), notAllowed)) return false;
            }
            return true;
        }

        public void RemoveNotAllowedSegmentationRules(ListContainer input)
        {
            var notAllowed = new string[2];
            notAllowed[0] = "*";
            notAllowed[1] = "+";
            // Walks backwards so RemoveAt does not shift entries not yet visited; only Names are
            // tested.
            for (var i = input.List.Count - 1; i >= 0; i--)
            {
                var inner = (ListContainer)input.List[i];
                if (!isSegmentationRuleAllowed(inner.Name.ToString(), notAllowed)) input.List.RemoveAt(i);
            }
        }
    }
}
