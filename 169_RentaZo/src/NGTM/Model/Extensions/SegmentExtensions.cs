/*
 * Converts segments between the RentaZo model of formatted characters and the NGTM model of plain
 * text plus a tag list and format ranges, and maps NGTM ranges to RentaZo text positions.
 * ToNGTMSegment walks the stored characters and collects tags in order, so the nth placeholder in
 * the text matches the nth tag. ToRentaZoSegment consumes the tags in that same order at each
 * placeholder. Both range transforms expand every UTF-16 unit to its UTF-8 byte count, so incoming
 * range offsets are treated as byte offsets.
 */
using RentaZo.CoreStructures;
using NGTM.Model.Commands;
using NGTM.Model.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NGTM.Model.Extensions
{
    public static class SegmentExtensions
    {
        /// <summary>
        /// The switch below compares character values against these markers. A character with the
        /// marker value but without the matching tag flag is handled differently from a real tag.
        /// </summary>
        private const char StructuralTagNoJoiner = '\uFFFC';
        private const char InlineTagPos = '\uFFFD';

        /// <summary>
        /// Returns null for a null segment; inline tags are looked up in ITags through
        /// GetInlineTagIndex.
        /// </summary>
        public static Segment ToNGTMSegment(this SegmentFinalView segment)
        {
            if (segment == null)
            {
                return null;
            }

            SegmentText rentaZoSegmentText = segment.Text;
            InlineTag[] inlineTags = segment.ITags;

            // The builder starts as a copy of the stored text and is edited by stored index.
            // Removals are deferred until after the loop so that the indices recorded during the
            // walk stay valid.
            var sbSegmentText = new StringBuilder(rentaZoSegmentText.StoredText);

            var tags = new List<Tag>(inlineTags.Length);
            var indicesOfStructuralTags = new List<int>();
            var formatRangeAccumulator = new FormatRangeAccumulator();
            // storedPos and i always advance together: i indexes the text, and storedPos bounds
            // the loop and is the value recorded for later removal.
            CharIndex i = new CharIndex(0);
            for (int storedPos = 0; storedPos < rentaZoSegmentText.Length; storedPos++, i += 1)
            {
                FormattedChar c = rentaZoSegmentText[i];
                switch (c.CharValue)
                {
                    case StructuralTagNoJoiner:
                        if (c.IsStructuralTag)
                        {
                            // Don't count structural tags independently from readable text len,
                            // but need to add a dummy to tags list because formatranges count from there.
                            tags.Add(new Tag("", Tag.TagType.Structural));
                            // Each tag closes the accumulator's open format ranges before the next
                            // readable character is added.
                            formatRangeAccumulator.CloseFormatRanges(3);
                        }
                        else
                        {
                            // The no-joiner is added for character-level tags, and should be removed.
                            // Actual position should be updated (removed later), because formatranges count from there.
                            indicesOfStructuralTags.Add(storedPos);
                        }
                        break;

                    case InlineTagPos:
                        if (c.IsInlineTag)
                        {
                            InlineTag iTag = inlineTags[rentaZoSegmentText.GetInlineTagIndex(i)];
                            tags.Add(iTag.ToNGTMTag());
                            formatRangeAccumulator.CloseFormatRanges(3);
                            // Only inline tags are replaced in place. A structural marker is
                            // stored as '\uFFFC', which is Tag.Placeholder itself, so the count
                            // of tags and placeholders stays aligned.
                            sbSegmentText[i.Value] = Tag.Placeholder;
                        }
                        break;

                    default:
                        // A high surrogate with a following unit is passed together with that
                        // unit, and both counters skip the low half. A high surrogate in the last
                        // position goes through the single-character Add.
                        if (char.IsHighSurrogate(c.CharValue) && (storedPos + 1) < rentaZoSegmentText.Length)
                        {
                            FormattedChar low = rentaZoSegmentText[i + 1];
                            storedPos++;
                            i += 1;
                            formatRangeAccumulator.Add(c, low);
                        }
                        else
                        {
                            formatRangeAccumulator.Add(c);
                        }
                        break;
                }
            }

            // Only display text needed.
            for (int rp = indicesOfStructuralTags.Count; rp > 0; rp--)
            {
                // Removal runs from the highest recorded index down so that earlier indices don't
                // shift. Example: with indices 2 and 5, removing 5 first leaves 2 correct, whereas
                // removing 2 first would move the 5th character to index 4.
                sbSegmentText.Remove(indicesOfStructuralTags[rp - 1], 1);
            }

            var formatRangeList = formatRangeAccumulator.Finish();

            // Empty tag and format-range lists are passed as null.
            var ngtmSegment = new Segment(
                tags.Count > 0 ? tags : null,
                formatRangeList.Count > 0 ? formatRangeList : null,
                sbSegmentText.ToString());

            return ngtmSegment;
        }

        /// <summary>
        /// Returns null for a null segment. A placeholder with no tag left throws, while tags left
        /// over after the last placeholder are not used.
        /// </summary>
        public static RentaZo.CoreStructures.Segment ToRentaZoSegment(this Segment segment)
        {
            if (segment == null) return null;

            var segmentBuilder = new SegmentBuilder
            {
                Capacity = segment.Text.Length
            };
            var formattedCharAppender = new FormattedCharAppender(segment.FormatRanges, segment.Text.Length);
            int currentTagIndex = 0;
            // The text is pinned with fixed and walked by pointer, so this method needs unsafe
            // code to be enabled for the project.
            unsafe
            {
                fixed (char* first = segment.Text)
                {
                    char* pch = first;
                    char* last = first + segment.Text.Length;
                    for (; pch < last; pch++)
                    {
                        if (*pch == Tag.Placeholder)
                        {
                            if (segment.Tags.Count <= currentTagIndex) throw new ArgumentOutOfRangeException("Segment contains more placeholders than actual available tags.");
                            Tag tag = segment.Tags[currentTagIndex++];
                            switch (tag.Type)
                            {
                                case Tag.TagType.Structural:
                                    segmentBuilder.AppendStructuralTag();
                                    break;
                                case Tag.TagType.Start:
                                case Tag.TagType.End:
                                case Tag.TagType.Placeholder:
                                    segmentBuilder.AppendInlineTag(tag.ToRentaZoInlineTag());
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException("Unknown tag type encountered.");
                            }
                            // The placeholder goes through AccountOffsetOnly instead of Append, so
                            // no text character is appended for it, only the tag above.
                            formattedCharAppender.AccountOffsetOnly(*pch);
                            continue;
                        }
                        // A surrogate pair is appended in one call and the pointer skips its low
                        // half. A lone high surrogate at the end is appended on its own.
                        if (Char.IsHighSurrogate(*pch) && pch + 1 < last)
                        {
                            formattedCharAppender.AppendSurrogatePair(segmentBuilder, pch[0], pch[1]);
                            pch++;
                        }
                        else
                        {
                            formattedCharAppender.Append(segmentBuilder, *pch);
                        }
                    }
                }
            }
            RentaZo.CoreStructures.Segment rentaZoSegment = segmentBuilder.ToSegment();
            return rentaZoSegment;
        }

        /// <summary>
        /// Each range's Start and Length index textIndexList, which holds one entry per UTF-8 byte
        /// of the text and records the output position of the character that byte belongs to.
        /// Example with "aéb": the list is [0,1,1,2], so range (1,2) becomes (1,1), which is é.
        /// Range (3,5) runs past the end and becomes (2, ti - 2) = (2,1). Range (6,1) becomes
        /// (0,0).
        /// </summary>
        public static List<RentaZo.CoreStructures.RangeInfo> RangeTransform(this Segment segment, List<NGTM.Model.Commands.RangeInfo> ranges, bool getInPlainText = true)
        {
            if (segment == null)
            {
                return null;
            }

            if (ranges == null)
            {
                return null;
            }

            int ti = 0;
            var rentazoRanges = new List<RentaZo.CoreStructures.RangeInfo>(ranges.Count);
            // The list is filled lazily, only as far as the current range needs, and is never
            // cleared, so later ranges reuse what earlier ones expanded.
            var textIndexList = new List<int>(segment.Text.Length * 4);

            int ai = 0;
            int ii = segment.Text.Length;
            for (int ri = 0; ri < ranges.Count; ri++)
            {
                int start = ranges[ri].Start;
                int lastInRange = start + ranges[ri].Length - 1;

                while (textIndexList.Count <= lastInRange && ai < ii)
                {
                    char c = segment.Text[ai++];
                    // Each surrogate unit counts as 2 bytes, so a full pair counts as 4, matching
                    // its UTF-8 length. ti still advances once per unit, so output positions are
                    // in UTF-16 units.
                    int bbc = char.IsSurrogate(c) ? 2 : Encoding.UTF8.GetByteCount(new char[] { c });
                    if (bbc == 1)
                    {
                        textIndexList.Add(ti);
                    }
                    else
                    {
                        textIndexList.AddRange(Enumerable.Repeat(ti, bbc));
                    }

                    // Placeholders get byte entries but advance ti only when getInPlainText is
                    // false. With it true, a tag takes up no position in the result.
                    if (c != Tag.Placeholder || (getInPlainText == false && c == Tag.Placeholder))
                    {
                        ti++;
                    }
                }

                if (lastInRange < textIndexList.Count)
                {
                    rentazoRanges.Add(new RentaZo.CoreStructures.RangeInfo(textIndexList[start], textIndexList[lastInRange] - textIndexList[start] + 1));
                }
                else if (start < textIndexList.Count)
                {
                    rentazoRanges.Add(new RentaZo.CoreStructures.RangeInfo(textIndexList[start], ti - textIndexList[start]));
                }
                else
                {
                    rentazoRanges.Add(new RentaZo.CoreStructures.RangeInfo(0, 0));
                }
            }

            return rentazoRanges;
        }

        /// <summary>
        /// Uses the same byte-to-position walk as RangeTransform with placeholders never counted,
        /// and carries each range's Score. A range starting past the end of the text becomes (0,0)
        /// with score 0.
        /// </summary>
        public static List<TranslationRangeInfo> TranslationRangeTransform(this Segment segment, List<NGTM.Model.Commands.TransRangeInfo> ranges)
        {
            if (segment == null)
            {
                return null;
            }

            if (ranges == null)
            {
                return null;
            }

            int ti = 0;
            var rentazoTransRanges = new List<TranslationRangeInfo>(ranges.Count);
            var textIndexList = new List<int>(segment.Text.Length * 4);

            int ai = 0;
            int ii = segment.Text.Length;
            for (int ri = 0; ri < ranges.Count; ri++)
            {
                int start = ranges[ri].Start;
                int lastInRange = start + ranges[ri].Length - 1;

                while (textIndexList.Count <= lastInRange && ai < ii)
                {
                    char c = segment.Text[ai++];
                    int bbc = char.IsSurrogate(c) ? 2 : Encoding.UTF8.GetByteCount(new char[] { c });
                    if (bbc == 1)
                    {
                        textIndexList.Add(ti);
                    }
                    else
                    {
                        textIndexList.AddRange(Enumerable.Repeat(ti, bbc));
                    }

                    if (c != Tag.Placeholder)
                    {
                        ti++;
                    }
                }

                if (lastInRange < textIndexList.Count)
                {
                    rentazoTransRanges.Add(new TranslationRangeInfo(textIndexList[start], textIndexList[lastInRange] - textIndexList[start] + 1, ranges[ri].Score));
                }
                else if (start < textIndexList.Count)
                {
                    rentazoTransRanges.Add(new TranslationRangeInfo(textIndexList[start], ti - textIndexList[start], ranges[ri].Score));
                }
                else
                {
                    rentazoTransRanges.Add(new TranslationRangeInfo(0, 0, 0));
                }
            }

            return rentazoTransRanges;
        }
    }
}
