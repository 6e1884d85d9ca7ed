/*
 * Turns a concordance search string into an array of search terms and a normalized string form of
 * the query. Normalize first balances quotes with adjustQuotes. It then walks the text so that
 * each pair of quotes yields one phrase term, and the text between pairs is split on whitespace
 * into single words. Finally it can add or strip asterisk wildcards per word with adjustWildcards
 * and rebuild the query string with reassemble.
 */
using System.Collections.Generic;

namespace RentaZo.Project.ConcordanceUI
{
    public static class ConcordanceQuery {
        public static string[] Normalize(string input, bool isCJK, bool applyQuotesAndWildcards, bool quotes, bool wildcards, out string reassembled) {
            reassembled = string.Empty;
            // Null or empty input returns null rather than an empty array, and reassembled stays
            // empty.
            if (string.IsNullOrEmpty(input)) {
                return null;
            }
            List<string> list = new List<string>();
            // CJK text is not split on whitespace: the whole input becomes the single term and is
            // echoed back unchanged.
            if (isCJK) {
                reassembled = input;
                list.Add(input);
                return list.ToArray();
            }
            // Input made only of quotes and whitespace, such as two quotes around a space, yields
            // an empty array.
            if (string.IsNullOrEmpty(input.Replace("\"", "").Trim())) {
                reassembled = "";
                return list.ToArray();
            }
            input = adjustQuotes(input, quotes, applyQuotesAndWildcards);
            int num = 0;
            int num2 = 0;
            // Each pass takes the unquoted words up to the next quote, then the quoted text up to
            // the closing quote as one term that keeps its inner spacing. For a b "c d" e the list
            // becomes a, b, c d, and then e from the tail split below.
            while (hasTwoMoreQuoteAfterPosition(input, num)) {
                num2 = input.IndexOf("\"", num);
                // Split() with no arguments splits on any whitespace and leaves empty entries for
                // runs of spaces, hence the filter.
                string[] array = input.Substring(num, num2 - num).Split();
                for (int i = 0; i < array.Length; i++) {
                    if (!string.IsNullOrEmpty(array[i])) {
                        list.Add(array[i]);
                    }
                }
                num = num2 + 1;
                num2 = input.IndexOf("\"", num);
                list.Add(input.Substring(num, num2 - num));
                num = num2 + 1;
            }
            string[] array2 = input.Substring(num).Split();
            for (int j = 0; j < array2.Length; j++) {
                if (!string.IsNullOrEmpty(array2[j])) {
                    list.Add(array2[j]);
                }
            }
            if (applyQuotesAndWildcards) {
                adjustWildcards(list, wildcards);
            }
            // When quotes and wildcards are not applied, reassembled is the quote-balanced input,
            // not a rebuilt string.
            reassembled = (applyQuotesAndWildcards ? reassemble(list) : input);
            return list.ToArray();
        }

        /// <summary>
        /// True only when a quote exists at or after startIndex and another quote follows it, so an
        /// unpaired quote ends the loop in Normalize.
        /// </summary>
        private static bool hasTwoMoreQuoteAfterPosition(string input, int startIndex) {
            int num = input.IndexOf("\"", startIndex);
            if (num == -1) {
                return false;
            }
            return input.Substring(num + 1).Contains("\"");
        }

        /// <summary>
        /// Works per word inside each term, so each word of a phrase is treated on its own and the
        /// phrase's spacing collapses to single spaces. With wildcards on, words of three or more
        /// characters gain a trailing asterisk, or four or more when they already start with one:
        /// cat becomes cat*, ab stays ab, *dog becomes *dog*.
        /// </summary>
        private static void adjustWildcards(List<string> ss, bool wildcards) {
            for (int i = 0; i < ss.Count; i++) {
                string[] array = splitNoEmpty(ss[i]);
                string[] array2 = new string[array.Length];
                string text = "";
                for (int j = 0; j < array.Length; j++) {
                    if (wildcards) {
                        array2[j] = array[j];
                        if (!array[j].EndsWith("*")) {
                            if (array[j].StartsWith("*") && array[j].Length > 3) {
                                array2[j] = array[j] + "*";
                            } else if (!array[j].StartsWith("*") && array[j].Length > 2) {
                                array2[j] = array[j] + "*";
                            }
                        }
                    }
                    else {
                        // With wildcards off, every asterisk is removed, including ones inside a
                        // word.
                        array2[j] = array[j].Replace("*", "");
                    }
                }
                text = string.Join(" ", array2);
                ss[i] = text;
            }
        }

        /// <summary>
        /// The quote count is the number of pieces from splitting on the quote character, minus
        /// one.
        /// </summary>
        private static string adjustQuotes(string expression, bool quotes, bool apply) {
            int length = expression.Split(new char[] {
                '"'
            }).Length - 1;
            // A lone quote is returned as is, before the apply check.
            if (length == 1) {
                return expression;
            }
            // An odd count of three or more is made even by dropping a final quote or appending
            // one, so a "b c" "d becomes a "b c" "d".
            if (length % 2 == 1) {
                if (expression[expression.Length - 1] == '"') {
                    expression = expression.Substring(0, expression.Length - 1);
                    length--;
                }
                else {
                    expression += "\"";
                    length++;
                }
            }
            if (!apply) {
                return expression;
            }
            // When quotes are present, the quotes option decides whether phrases are kept or all
            // quotes are stripped. When there are none and the option is on, the whole expression
            // is wrapped so it becomes one phrase term.
            if (length > 0) {
                if (quotes) {
                    return expression;
                }
                return expression.Replace("\"", "");
            }
            if (quotes) {
                return "\"" + expression + "\"";
            }
            return expression;
        }

        private static string[] splitNoEmpty(string expression) {
            string[] array = expression.Split();
            List<string> list = new List<string>();
            string[] array2 = array;
            foreach (string text in array2) {
                if (!string.IsNullOrEmpty(text)) {
                    list.Add(text);
                }
            }
            return list.ToArray();
        }

        private static string reassemble(List<string> splitArr) {
            string text = "";
            foreach (string item in splitArr) {
                // Terms containing a space are wrapped in quotes again, so phrases stay quoted in
                // the rebuilt string.
                string text3 = (item.IndexOf(' ') != -1) ? ("\"" + item + "\"") : item;
                text += ((text == "") ? text3 : (" " + text3));
            }
            return text;
        }
    }
}
