/*
 * Runs a list of regex tagger rules over a segment and provides the shared steps that turn regex
 * matches into inline tags. InsertTags passes the segment through each rule in turn, each rule
 * working on the previous rule's output, and then rejects any result that still holds a tab,
 * carriage return or line feed. Subclasses do the per-rule matching in insertTagsCore. The
 * protected helpers copy characters with their change-tracking info, build the tag attribute list,
 * record per-character formatting as bit masks, and shift stored character ranges when a match
 * collapses into a single tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.DocConverters.RegexTagger
{
    public abstract class RegexTaggerBase
    {
        /// <summary>
        /// Applied in array order, so a later rule sees the tags inserted by earlier rules.
        /// </summary>
        private TaggerRule[] rules;

        public RegexTaggerBase(TaggerRule[] rules)
        {
            this.rules = rules;
        }

        /// <summary>
        /// Inserts the tags into the text.
        /// </summary>
        /// <param name="segment">Text where regexp will be applied to the full text.</param>
        /// <returns>Resulting text including the tags.</returns>
        public Segment InsertTags(Segment segment, List<SegmentRange> segmentRanges)
        {
            // An empty segment is returned unchanged, and the rules and the breaking-character
            // check are skipped.
            if (segment.IsEmpty)
                return segment;

            Segment currentSegment = segment;
            foreach (TaggerRule rule in this.rules)
            {
                currentSegment = insertTagsCore(currentSegment, segmentRanges, rule);
            }

            // The check runs once, after every rule has been applied, on the final stored text;
            // the exception message is formatted with that text.
            if (currentSegment.FinalText.StoredText.Contains("\t")
                || currentSegment.FinalText.StoredText.Contains("\r")
                || currentSegment.FinalText.StoredText.Contains("\n"))
            {
                string errorMessage = RentaZoResourceManager.Instance.GetString("RegexTagger.BreakingCharsRemained");
                errorMessage = string.Format(errorMessage, currentSegment.FinalText.StoredText);
                throw new BreakingCharsRemainedException(errorMessage);
            }

            return currentSegment;
        }

        protected abstract Segment insertTagsCore(Segment segment, List<SegmentRange> segmentRanges, TaggerRule rule);

        /// <summary>
        /// Gets the indeces before the change track flag were changed.
        /// </summary>
        protected HashSet<CharIndex> getChangeTrackingBorders(Segment segment)
        {
            // Collects the start and end position of every non-empty insertion and deletion range,
            // so a subclass can cut the text at these points and keep a match from crossing a
            // change-tracking border.
            var indeces = new HashSet<CharIndex>();

            this.addBorders(segment.Insertions, indeces);
            this.addBorders(segment.Deletions, indeces);

            return indeces;
        }

        /// <summary>
        /// Method adding the borders to the hashset.
        /// </summary>
        protected void addBorders(ChangeTrackRange[] ranges, HashSet<CharIndex> indeces)
        {
            // Zero-length ranges are skipped; for the rest both Start and Range.End are added, and
            // duplicates fall away in the set.
            foreach (var ctr in ranges)
            {
                if (ctr.Length == 0)
                    continue;
                indeces.Add(ctr.Start);
                indeces.Add(ctr.Range.End);
            }
        }

        /// <summary>
        /// Copies the positions from startPosition up to but not including endPosition, each with
        /// its own change-tracking info; a marker that is neither an inline nor a structural tag is
        /// not copied.
        /// </summary>
        protected static void appendContentToSegmentBuilder(SegmentBuilder sb, Segment segment, CharIndex startPosition, CharIndex endPosition)
        {

            for (CharIndex charIndex = startPosition; charIndex < endPosition; charIndex++)
            {
                var changeTrackInfo = segment.GetChangeTrackInfoAtPosition(charIndex);

                var formattedChar = segment.Text[charIndex];
                if (formattedChar.IsMarker)
                {
                    if (formattedChar.IsInlineTag)
                        sb.AppendInlineTag(segment.GetInlineTagAtPos(charIndex), formattedChar.Flags, changeTrackInfo);
                    else if (formattedChar.IsStructuralTag)
                        sb.AppendStructuralTag(changeTrackInfo);
                }
                else
                    sb.AppendFormattedChar(formattedChar, changeTrackInfo);

            }
        }

        /// <summary>
        /// The "val" attribute holds the exact stored text covered by the adjusted match.
        /// </summary>
        protected static void AddValAttributeToAttributeList(string storedText, AdjustedMatchDescription adjustedMatchDescription, List<AttrValPair> attributeList)
        {
            string valPairVal = storedText.Substring(adjustedMatchDescription.MatchIndex, adjustedMatchDescription.MatchLength);
            attributeList.Add(new AttrValPair("val", valPairVal, false));
        }

        /// <summary>
        /// The list position of each group description is used as the group number, so "($1)" with
        /// group 1 display value "abc" becomes "(abc)".
        /// </summary>
        protected static void AddDisplayTextAttributeToAttributeList(string displayTextValue, List<AdjustedGroupDescription> adjustedGroupDescriptionList, List<AttrValPair> attributeList)
        {
            for (int i = adjustedGroupDescriptionList.Count - 1; i >= 0; i--)
            {
                // Placeholders are replaced one by one with group values, from the highest group
                // number down, so "$10" is replaced before "$1" could match inside it.
                displayTextValue = displayTextValue.Replace("$" + i.ToString(), adjustedGroupDescriptionList[i].DisplayTextValue);
            }

            attributeList.Add(new AttrValPair("displaytext", displayTextValue, false));
        }

        /// <summary>
        /// Adds attrName only when at least one matched character carries the flag; its value is
        /// the decimal form of the bit mask from findIndexesOfGivenFlag.
        /// </summary>
        protected void addToAttributeListNewFlagIfNecesarry(List<AttrValPair> attributeList, Segment text, CharIndex firstPositionOfMatch, CharIndex lastPositionOfMatch, string attrName, byte flagType)
        {
            int indexesOfGivenFlag = this.findIndexesOfGivenFlag(text, firstPositionOfMatch, lastPositionOfMatch, flagType);
            if (indexesOfGivenFlag != -1)
            {
                attributeList.Add(new AttrValPair(attrName, indexesOfGivenFlag.ToString(), false));
            }
        }

        protected int findIndexesOfGivenFlag(Segment text, CharIndex firstPositionOfMatch, CharIndex lastPositionOfMatch, byte flagType)
        {
            int resultDecVal = 0;
            // The range is inclusive at both ends, so a match from 4 to 6 gives three bits.
            int arrayCount = lastPositionOfMatch.Value - firstPositionOfMatch.Value + 1;
            int[] bitValueArray = new int[arrayCount];
            int positionInArray = 0;

            for (CharIndex charIndexInFullText = firstPositionOfMatch; charIndexInFullText <= lastPositionOfMatch; charIndexInFullText++)
            {
                bool bitValue = formattingContainsFlagType(text[charIndexInFullText], flagType);
                if (bitValue) bitValueArray[positionInArray] = 1;
                else bitValueArray[positionInArray] = 0;

                positionInArray++;
            }

            for (int i = 0; i < bitValueArray.Length; i++)
            {
                // The first matched character is the most significant bit: for three characters
                // where only the first and third carry the flag, bits 1,0,1 give 4 + 0 + 1 = 5.
                resultDecVal = resultDecVal + bitValueArray[i] * (int)Math.Pow(2, (bitValueArray.Length - (1 + i)));
            }

            // Zero would mean no character has the flag, so -1 is returned instead and the caller
            // adds no attribute.
            if (resultDecVal != 0)
                return resultDecVal;
            //No type formatting found.
            else
                return -1;
        }

        protected bool formattingContainsFlagType(FormattedChar formattedChar, byte flagType)
        {
            var result = (formattedChar.Flags & flagType) > 0;
            return result;
        }

        protected bool formattingFlagsAreDifferent(Segment text, CharIndex firstPositionOfMatch, CharIndex lastPositionOfMatch)
        {
            // 31 keeps the five flag bits 1, 2, 4, 8 and 16 that addExtraAttributesOfTheInlineTag
            // checks, and ignores any higher bits.
            var currentFormatting = text[firstPositionOfMatch].Flags & 31;

            // Returns true at the first character whose masked flags differ from the first
            // character's; a one-character match always returns false.
            for (CharIndex charIndexInFullText = firstPositionOfMatch + 1; charIndexInFullText <= lastPositionOfMatch; charIndexInFullText++)
            {
                if ((text[charIndexInFullText].Flags & 31) != currentFormatting)
                    return true;
            }
            return false;
        }

        protected void updateTheSegmentRanges(int segmentHashBeforeRegexTagging, List<SegmentHashAndCharRange> segmentHashAndCharRanges, List<SegmentHashAndCharRange> originalSegmentHashAndCharRanges, CharIndex matchStartIndex, CharIndex matchEndIndex, int matchLength, int offset)
        {
            // Only ranges recorded for the segment as it was before this tagging pass are changed.
            // The decisions use the snapshot list, but the new values are built from the working
            // list, which may already have been moved by earlier matches.
            for (int i = 0; i < segmentHashAndCharRanges.Count; i++)
            {
                if (segmentHashBeforeRegexTagging == segmentHashAndCharRanges[i].SegmentHashAtCreation)
                {
                    CharIndex ckStartIndex = segmentHashAndCharRanges[i].Range.Start;
                    CharIndex ckEndIndex = segmentHashAndCharRanges[i].Range.End - 1;
                    CharIndex originalStartIndex = originalSegmentHashAndCharRanges[i].Range.Start;
                    CharIndex originalEndIndex = originalSegmentHashAndCharRanges[i].Range.End - 1;

                    // A range that starts after the match moves left by matchLength - 1, because
                    // the whole match becomes one tag position. For example, a match at 5..7 moves
                    // a range at 10..12 to 8..10.
                    if (originalStartIndex > matchEndIndex)
                    {
                        segmentHashAndCharRanges[i].Range = CharRange.CreateFromStartLength(ckStartIndex - (matchLength - 1), segmentHashAndCharRanges[i].Range.Length);
                    }
                    else if (matchStartIndex <= originalEndIndex)
                    {
                        // A range that starts inside the match (but not at its first character) is
                        // pinned to offset - 1, the position of the tag just appended.
                        if (matchStartIndex < originalStartIndex && originalStartIndex <= matchEndIndex)
                        {
                            ckStartIndex = new CharIndex(offset - 1);
                        }
                        if (matchStartIndex <= originalEndIndex && originalEndIndex < matchEndIndex)
                        {
                            ckEndIndex = new CharIndex(offset - 1 + matchLength - 1);
                        }

                        // The length is reduced by matchLength - 1. For example, a range at 3..9
                        // that fully contains a match at 5..7 becomes a range of 5 positions
                        // starting at 3.
                        segmentHashAndCharRanges[i].Range = CharRange.CreateFromStartLength(ckStartIndex, ckEndIndex.Value - ckStartIndex.Value + 1 - (matchLength - 1));
                    }
                }
            }
        }

        protected void addExtraAttributesOfTheInlineTag(Segment segment, List<AttrValPair> attributeList, CharIndex firstPositionOfMatch, int matchLength)
        {
            // The fmt_* attributes are added only when the formatting varies across the match;
            // when the formatting is uniform, none are added.
            bool displayedValuesEqualToStoredValue = this.formattingFlagsAreDifferent(segment, firstPositionOfMatch, firstPositionOfMatch + matchLength - 1);
            if (displayedValuesEqualToStoredValue)
            {
                this.addToAttributeListNewFlagIfNecesarry(attributeList, segment, firstPositionOfMatch, (firstPositionOfMatch + matchLength - 1), "fmt_b", 1);
                this.addToAttributeListNewFlagIfNecesarry(attributeList, segment, firstPositionOfMatch, (firstPositionOfMatch + matchLength - 1), "fmt_i", 2);
                this.addToAttributeListNewFlagIfNecesarry(attributeList, segment, firstPositionOfMatch, (firstPositionOfMatch + matchLength - 1), "fmt_u", 4);
                this.addToAttributeListNewFlagIfNecesarry(attributeList, segment, firstPositionOfMatch, (firstPositionOfMatch + matchLength - 1), "fmt_sup", 8);
                this.addToAttributeListNewFlagIfNecesarry(attributeList, segment, firstPositionOfMatch, (firstPositionOfMatch + matchLength - 1), "fmt_sub", 16);
            }
        }
    }
}
