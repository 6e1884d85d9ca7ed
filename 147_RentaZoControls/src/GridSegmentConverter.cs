using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using GridSegment = RentaZo.Common.Segment;
using CoreSegment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Controls
{
    /// <summary>
    /// Converts 071's segments (the document rows, TM entries and check corrections hold them) to the older 105 segment
    /// that the segment-pair grids edit (SegmentPairRow, TMDirectEditGrid), and back, in no part: moved here from 241's
    /// TMEntrySegments so that 241's TM direct edit and 120's resolve screen share it. The text, its bold, italic and
    /// underline formatting and its tags are carried both ways: an inline tag as the grid segment's ITag, a structural tag
    /// as a segment part with a following object, each at the text position it stands before; back, a tag the original
    /// segment held keeps its own inline tag.
    /// </summary>
    public static class GridSegmentConverter
    {
        private static readonly CharFormatType[] formatTypes = { CharFormatType.Bold, CharFormatType.Italic, CharFormatType.Underline };

        /// <summary>The core segment's final text with its formatting and tags as the grid's segment.</summary>
        public static GridSegment ToGridSegment(CoreSegment segment)
        {
            GridSegment result = GridSegment.FromFinalView(segment);
            if (segment == null)
                return result;
            FormattedString text = segment.FinalText;
            List<CharFormat> formats = new List<CharFormat>();
            foreach (CharFormatType type in formatTypes)
            {
                int pos = 0;
                int runStart = -1;
                for (int i = 0; i < text.Length; i++)
                {
                    FormattedChar c = text[i];
                    if (c.IsInlineTag || c.IsStructuralTag)
                        continue;
                    bool on = type == CharFormatType.Bold ? c.IsFmtBold : type == CharFormatType.Italic ? c.IsFmtItalic : c.IsFmtUnderline;
                    if (on && runStart < 0)
                        runStart = pos;
                    else if (!on && runStart >= 0)
                    {
                        formats.Add(new CharFormat(type, runStart, pos - runStart));
                        runStart = -1;
                    }
                    pos++;
                }
                if (runStart >= 0)
                    formats.Add(new CharFormat(type, runStart, pos - runStart));
            }
            formats.Sort((a, b) => a.Start.CompareTo(b.Start));
            result.CharFormats = formats.ToArray();
            result.Tags = toGridTags(segment, result.Text.Length);
            return result;
        }

        /// <summary>The core segment's tags at their text positions, then the closing segment part the grid's
        /// segments end with (as 105's Segment.ResetTags adds it).</summary>
        private static List<Tag> toGridTags(CoreSegment segment, int textLength)
        {
            List<Tag> tags = new List<Tag>();
            FormattedString text = segment.FinalText;
            InlineTag[] inlineTags = segment.FinalITags;
            int pos = 0;
            int inlineCount = 0;
            int structuralCount = 0;
            for (int i = 0; i < text.Length; i++)
            {
                FormattedChar c = text[i];
                if (c.IsInlineTag)
                {
                    InlineTag it = inlineTags[inlineCount++];
                    ITag tag = new ITag(it.TagType == InlineTagTypes.Open ? ITagType.Open : it.TagType == InlineTagTypes.Close ? ITagType.Close : ITagType.OpenClose, pos);
                    tag.Name = it.Name;
                    tag.NotEditable = it.IsNonEditable;
                    tag.Attributes = it.Attributes.Select(a => new Attr { Name = a.Name, Value = a.IsSeparateRowTranslatable ? null : a.ValueString, TextHolderSegment = -1 }).ToArray();
                    tags.Add(tag);
                }
                else if (c.IsStructuralTag)
                {
                    tags.Add(new SegmentPart((++structuralCount).ToString()) { pos = pos, HasFollowingObject = true });
                }
                else
                {
                    pos++;
                }
            }
            tags.Add(new SegmentPart("dummy") { pos = textLength });
            return tags;
        }

        /// <summary>The grid segment's text with its formatting and tags as a core segment; a tag stands before the
        /// character at its position, in the formatting of that character.</summary>
        public static CoreSegment ToCoreSegment(GridSegment segment)
        {
            return ToCoreSegment(segment, null);
        }

        /// <summary>As ToCoreSegment(segment); an inline tag that the original segment holds (same type, name and
        /// attributes) is taken over from it with its formatting, so the result's tags keep what the grid's tags do not
        /// carry.</summary>
        public static CoreSegment ToCoreSegment(GridSegment segment, CoreSegment original)
        {
            SegmentBuilder builder = new SegmentBuilder();
            string text = segment.Text ?? string.Empty;
            List<Tag> tags = segment.Tags;
            List<(InlineTag Tag, byte Flags)> originalTags = new List<(InlineTag Tag, byte Flags)>();
            if (original != null)
            {
                FormattedString originalText = original.FinalText;
                for (int i = 0, n = 0; i < originalText.Length; i++)
                {
                    if (originalText[i].IsInlineTag)
                        originalTags.Add((original.FinalITags[n++], originalText[i].Flags));
                }
            }
            int k = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                bool bold = false, italic = false, underline = false;
                if (i < text.Length)
                    segment.GetFormattingAtPos(i, out bold, out italic, out underline);
                for (; k < tags.Count && (i == text.Length || tags[k].pos <= i); k++)
                {
                    if (tags[k] is ITag tag)
                    {
                        int o = findOriginalTag(tag, originalTags);
                        if (o >= 0)
                        {
                            builder.AppendInlineTag(originalTags[o].Tag, (byte)(originalTags[o].Flags & FormattedChar.InterpretedFormattingFlagMask));
                            originalTags.RemoveAt(o);
                        }
                        else
                        {
                            builder.AppendInlineTag(new InlineTag(entryTagType(tag), tag.Name, (tag.Attributes ?? new Attr[0]).Select(a => new AttrValPair(a.Name, a.Value)).ToArray()),
                                bold, italic, underline, false, false);
                        }
                    }
                    else if (tags[k] is SegmentPart part && part.HasFollowingObject)
                        builder.AppendStructuralTag(bold, italic, underline, false, false);
                }
                if (i < text.Length)
                    builder.AppendChar(text[i], bold, italic, underline, false, false);
            }
            return builder.ToSegment();
        }

        private static InlineTagTypes entryTagType(ITag tag)
        {
            return tag.Type == ITagType.Open ? InlineTagTypes.Open : tag.Type == ITagType.Close ? InlineTagTypes.Close : InlineTagTypes.Empty;
        }

        /// <summary>The first of the original tags not taken yet that matches the grid's tag, or -1.</summary>
        private static int findOriginalTag(ITag tag, List<(InlineTag Tag, byte Flags)> originalTags)
        {
            InlineTagTypes type = entryTagType(tag);
            Attr[] attrs = tag.Attributes ?? new Attr[0];
            return originalTags.FindIndex(o => o.Tag.TagType == type && o.Tag.Name == tag.Name && sameAttributes(o.Tag, attrs));
        }

        /// <summary>Whether the core segment's tag has the grid tag's attributes, in order (an attribute whose value stands in
        /// another row has none in the grid).</summary>
        private static bool sameAttributes(InlineTag it, Attr[] attrs)
        {
            if (it.AttrCount != attrs.Length)
                return false;
            for (int j = 0; j < attrs.Length; j++)
            {
                AttrValPair a = it.GetAttrAt(j);
                if (a.Name != attrs[j].Name || (a.IsSeparateRowTranslatable ? attrs[j].Value != null : a.ValueString != attrs[j].Value))
                    return false;
            }
            return true;
        }
    }
}
