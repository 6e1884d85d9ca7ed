/*
 * Parses and builds ';'-separated lists of '#'-separated language pairs, and merges two such lists
 * without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Utils;

namespace RentaZo.Common
{
    public static class LanguagePairListHelper
    {
        public static string MergeLanguagePairLists(string langPairs1, string langPairs2)
        {
            if (langPairs1 == null || langPairs2 == null)
            {
                throw new ArgumentException("Language pair list cannot be null.");
            }

            // Entries count as duplicates only when the strings match exactly, including case.
            // HashSet keeps no order, so the merged order may differ from the input order.
            HashSet<string> langPairs = new HashSet<string>();
            langPairs.AddRange(GetLanguagePairStrings(langPairs1));
            langPairs.AddRange(GetLanguagePairStrings(langPairs2));

            return String.Join(";", langPairs.ToArray());
        }

        public static List<LanguagePair> GetLanguagePairs(string languagePairList)
        {
            List<LanguagePair> result = new List<LanguagePair>();
            foreach (string langPair in GetLanguagePairStrings(languagePairList))
            {
                string[] languageParts = langPair.Split(new char[] {'#'}, StringSplitOptions.RemoveEmptyEntries);
                // An entry without '#' has only one part and throws; any parts after the second
                // are ignored. For example, "en#de" gives source "en" and target "de".
                result.Add(new LanguagePair(languageParts[0], languageParts[1]));
            }
            return result;
        }

        static string[] GetLanguagePairStrings(string languagePairList)
        {
            // Empty entries, such as the one left by "en#de;;", are dropped; a null list throws.
            return languagePairList.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string GetLanguagePairsAsString(IEnumerable<LanguagePair> languagePairs)
        {
            return string.Join(";", languagePairs.Select(lp => lp.FileString));
        }

    }
}
