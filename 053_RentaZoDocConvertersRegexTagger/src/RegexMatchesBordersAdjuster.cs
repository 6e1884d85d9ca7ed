// Written from its callers (no part holds it): the matches of a tagging rule in a text, made into the taggers' match
// descriptions (where each match starts, its length, and its groups' values in the order of the rule's group numbers).
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.RegexTagger
{
    public static class RegexMatchesBordersAdjuster
    {
        public static List<AdjustedMatchDescription> AdjustRegexMatchesBorders(string text, MatchCollection matches, int[] groupNumbers)
        {
            var result = new List<AdjustedMatchDescription>();
            foreach (Match match in matches)
            {
                var groups = new List<AdjustedGroupDescription>();
                foreach (int number in groupNumbers)
                {
                    Group group = match.Groups[number];
                    groups.Add(new AdjustedGroupDescription(group.Success ? group.Value : string.Empty));
                }
                result.Add(new AdjustedMatchDescription(match.Index, match.Length, groups));
            }
            return result;
        }
    }
}
