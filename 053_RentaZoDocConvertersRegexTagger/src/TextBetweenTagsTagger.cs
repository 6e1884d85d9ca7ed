/*
 * Inserts regex tags into the plain-text runs of a segment. A run is cut at every marker and at
 * every change-tracking border, so no match crosses a tag or a tracked-change edge. insertTagsCore
 * walks the segment and collects characters into a run; it hands the run to tagAndProcessText
 * before each marker, after each border and at the end. tagAndProcessText copies the unmatched
 * text, replaces each match with an inline tag, and shifts the stored ranges. After that, every
 * range recorded for this segment is rebuilt to point at the tagged result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.DocConverters.RegexTagger
{
    public class TextBetweenTagsTagger: RegexTaggerBase
    {
        public TextBetweenTagsTagger(TaggerRule[] rules)
            : base(rules)
        {
        }

        protected override Segment insertTagsCore(Segment segment, List<SegmentRange> segmentRanges, TaggerRule rule)
        {
            // The hash is taken before any change and picks out which SegmentRange entries belong
            // to this segment.
            int segmentHashBeforeRegexTagging = segment.GetHashCode();
            SegmentBuilder segmentBuilderForTaggedSegment = new SegmentBuilder();
            // The working copies have a mutable Range and are updated by index, in parallel with
            // segmentRanges.
            List<SegmentHashAndCharRange> segmentHashAndCharRanges = segmentRanges.Select(segmentRange => new SegmentHashAndCharRange(segmentRange.Range, segmentRange.SegmentHashAtCreation)).ToList();
            SegmentBuilder currentSegmentBuilder = new SegmentBuilder();
            HashSet<CharIndex> cti = this.getChangeTrackingBorders(segment);

            for (CharIndex charIndex = new CharIndex(0); charIndex < segment.Text.Length; charIndex++)
            {
                var changeTrackInfo = segment.GetChangeTrackInfoAtPosition(charIndex);

                var formattedChar = segment.Text[charIndex];
                if (formattedChar.IsMarker)
                {
                    // The pending run is tagged and emptied before the marker is copied, so the
                    // marker keeps its place after the preceding text.
                    this.tagAndProcessText(currentSegmentBuilder.ToSegment(), segmentHashAndCharRanges, segmentBuilderForTaggedSegment, rule, segmentHashBeforeRegexTagging);
                    currentSegmentBuilder = new SegmentBuilder();
                    if (formattedChar.IsInlineTag)
                        segmentBuilderForTaggedSegment.AppendInlineTag(segment.GetInlineTagAtPos(charIndex), formattedChar.Flags, changeTrackInfo);
                    else if (formattedChar.IsStructuralTag)
                        segmentBuilderForTaggedSegment.AppendStructuralTag(changeTrackInfo);
                }
                else
                    currentSegmentBuilder.AppendFormattedChar(formattedChar, changeTrackInfo);

                // Testing charIndex + 1 ends the run just before a border position, so the
                // character at the border starts a new run.
                if (cti.Contains(charIndex + 1))
                {
                    this.tagAndProcessText(currentSegmentBuilder.ToSegment(), segmentHashAndCharRanges, segmentBuilderForTaggedSegment, rule, segmentHashBeforeRegexTagging);
                    currentSegmentBuilder = new SegmentBuilder();
                }
            }

            this.tagAndProcessText(currentSegmentBuilder.ToSegment(), segmentHashAndCharRanges, segmentBuilderForTaggedSegment, rule, segmentHashBeforeRegexTagging);

            Segment result = segmentBuilderForTaggedSegment.ToSegment();
            // Entries are matched to segmentRanges by index; ranges of other segments are not
            // touched.
            for (int i = 0; i < segmentHashAndCharRanges.Count; i++)
            {
                if (segmentHashBeforeRegexTagging == segmentHashAndCharRanges[i].SegmentHashAtCreation)
                    segmentRanges[i] = new SegmentRange(segmentRanges[i].OwnerGuid, segmentHashAndCharRanges[i].Range, result);
            }

            return result;
        }

        private void tagAndProcessText(Segment text, List<SegmentHashAndCharRange> segmentHashAndCharRanges, SegmentBuilder sb, TaggerRule rule, int segmentHashBeforeRegexTagging)
        {
            // This snapshot captures the positions as they stood before this run's matches.
            // Comparisons against it are therefore not affected by the updates written during the
            // loop.
            var originalSegmentHashAndCharRanges = segmentHashAndCharRanges.Select(x => new SegmentHashAndCharRange(x.Range, x.SegmentHashAtCreation)).ToList();
            string storedText = text.Text.StoredText;
            MatchCollection rxMatches = rule.Expression.Matches(storedText);

            // This is the builder length before the run. Adding it to run-relative match indices
            // places each match in the coordinates compared with the stored ranges.
            int offset = sb.Length;
            // Starting at -1 makes the first copy begin at run position 0.
            CharIndex lastProcessedPosition = new CharIndex(-1);

            List<AdjustedMatchDescription> adjustedMatchDescriptionList = RegexMatchesBordersAdjuster.AdjustRegexMatchesBorders(storedText, rxMatches, rule.Expression.GetGroupNumbers());

            foreach (AdjustedMatchDescription adjustedMatchDescription in adjustedMatchDescriptionList)
            {
                // Zero-length matches produce no tag and leave lastProcessedPosition unchanged.
                if (adjustedMatchDescription.MatchLength != 0)
                {
                    List<AttrValPair> attributeList = new List<AttrValPair>();
                    AddDisplayTextAttributeToAttributeList(rule.DisplayedText, adjustedMatchDescription.AdjustedGroupDescriptionList, attributeList);
                    AddValAttributeToAttributeList(storedText, adjustedMatchDescription, attributeList);

                    // Copies the text between the end of the previous match and the start of this
                    // one.
                    appendContentToSegmentBuilder(sb, text, lastProcessedPosition + 1, new CharIndex(adjustedMatchDescription.MatchIndex));

                    if (adjustedMatchDescription.HasRegexExtensionAtTheBeginnigOfMatch)
                    {
                        // If the adjuster reports an extension character before the match, and the
                        // last element already copied is that character, it is removed from the
                        // result.
                        if (sb.Length > 0 && sb.GetElementAt(sb.Length - 1).CharValue == adjustedMatchDescription.RegexExtensionAtTheBeginnigOfMatch)
                        {
                            sb.RemoveAt(sb.Length - 1);
                        }
                    }

                    CharIndex firstPositionOfMatch = new CharIndex(adjustedMatchDescription.MatchIndex);
                    this.addExtraAttributesOfTheInlineTag(text, attributeList, firstPositionOfMatch, adjustedMatchDescription.MatchLength);

                    InlineTag inlineTag = new InlineTag(rule.TagType, (rule.Required ? "mq:rxt-req" : "mq:rxt"), attributeList.ToArray());

                    SegmentBuilder.ChangeTrackInfo changeTrackInfo = text.GetChangeTrackInfoAtPosition(firstPositionOfMatch);
                    // The tag takes the flags and change-tracking info of the match's first
                    // character. Uniform formatting therefore travels with the tag, while mixed
                    // formatting is described by the fmt_* attributes.
                    sb.AppendInlineTag(inlineTag, text[firstPositionOfMatch].Flags, changeTrackInfo);

                    CharIndex matchStartIndex = (CharIndex)(offset + adjustedMatchDescription.MatchIndex);
                    CharIndex matchEndIndex = (CharIndex)(offset + adjustedMatchDescription.MatchIndex + adjustedMatchDescription.MatchLength - 1);

                    // sb.Length is read after the tag is appended, so offset - 1 inside
                    // updateTheSegmentRanges is the tag's own position.
                    this.updateTheSegmentRanges(segmentHashBeforeRegexTagging, segmentHashAndCharRanges, originalSegmentHashAndCharRanges, matchStartIndex, matchEndIndex, adjustedMatchDescription.MatchLength, sb.Length);

                    lastProcessedPosition.Value = adjustedMatchDescription.MatchIndex + adjustedMatchDescription.MatchLength - 1;
                }
            }
            // Copies whatever follows the last match, or the whole run if no match produced a tag.
            appendContentToSegmentBuilder(sb, text, lastProcessedPosition + 1, new CharIndex(text.Length));
        }
    }
}
