using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using GridSegment = RentaZo.Common.Segment;
using EntrySegment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TMDirectEdit
{
    /// <summary>
    /// A memory entry's segments (083's TMEntry holds 071's segments) for the TM direct edit screen's grid and history
    /// (TMDirectEditControl and 147's TMDirectEditGrid, built on 105's older segment), and back, in no part: written from
    /// the screen's calls. The text and its bold, italic and underline formatting are carried both ways; tags are not
    /// (the older grid shows the plain text, as 105's Segment.FromFinalView gives it).
    /// </summary>
    public static class TMEntrySegments
    {
        private static readonly CharFormatType[] formatTypes = { CharFormatType.Bold, CharFormatType.Italic, CharFormatType.Underline };

        /// <summary>The entry segment's final text (tags left out) with its formatting as the grid's segment.</summary>
        public static GridSegment ToGridSegment(EntrySegment segment)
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
            return result;
        }

        /// <summary>The grid segment's text with its formatting as an entry segment.</summary>
        public static EntrySegment ToEntrySegment(GridSegment segment)
        {
            SegmentBuilder builder = new SegmentBuilder();
            string text = segment.Text ?? string.Empty;
            for (int i = 0; i < text.Length; i++)
            {
                bool bold, italic, underline;
                segment.GetFormattingAtPos(i, out bold, out italic, out underline);
                builder.AppendChar(text[i], bold, italic, underline, false, false);
            }
            return builder.ToSegment();
        }

        /// <summary>The entry takes the edited source segment of the grid.</summary>
        public static void ChangeSource(this TMEntry entry, GridSegment segment)
        {
            entry.SourceSegment = ToEntrySegment(segment);
        }

        /// <summary>The entry takes the edited target segment of the grid.</summary>
        public static void ChangeData(this TMEntry entry, GridSegment segment)
        {
            entry.TargetSegment = ToEntrySegment(segment);
        }
    }
}
