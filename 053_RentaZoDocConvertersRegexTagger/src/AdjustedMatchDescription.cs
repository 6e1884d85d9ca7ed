// Written from its callers (no part holds it): one regex match as the taggers turn it into a tag, with the values of
// the rule's groups for the tag's display text ($0, $1, ...).
using System.Collections.Generic;

namespace RentaZo.DocConverters.RegexTagger
{
    public class AdjustedMatchDescription
    {
        public AdjustedMatchDescription(int matchIndex, int matchLength, List<AdjustedGroupDescription> adjustedGroupDescriptionList)
        {
            MatchIndex = matchIndex;
            MatchLength = matchLength;
            AdjustedGroupDescriptionList = adjustedGroupDescriptionList;
        }

        public int MatchIndex { get; private set; }

        public int MatchLength { get; private set; }

        /// <summary>The groups by number (group 0 the whole match).</summary>
        public List<AdjustedGroupDescription> AdjustedGroupDescriptionList { get; private set; }

        /// <summary>Whether the match starts with a character taken over from the text before it, which the tag then stands for.</summary>
        public bool HasRegexExtensionAtTheBeginnigOfMatch { get; set; }

        public char RegexExtensionAtTheBeginnigOfMatch { get; set; }
    }

    public class AdjustedGroupDescription
    {
        public AdjustedGroupDescription(string displayTextValue)
        {
            DisplayTextValue = displayTextValue;
        }

        /// <summary>The group's text, as the tag's display text shows it for "$n".</summary>
        public string DisplayTextValue { get; private set; }
    }
}
