using System;
using System.Linq;
using A = RentaZo.Addins.Common.DataStructures;
using C = RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.AddinAdapters
{
    /// <summary>
    /// Converts between the program's segments (RentaZo.CoreStructures) and the add-in segments
    /// (RentaZo.Addins.Common.DataStructures) handed to plug-ins: text, formatting, structural and
    /// inline tags. A core segment is converted as its final view (tracked changes applied).
    /// </summary>
    public static class SegmentConverter
    {
        public static A.Segment Convert(C.Segment seg)
        {
            if (seg == null)
                return null;
            C.FormattedString text = seg.FinalText;
            C.InlineTag[] itags = seg.FinalITags;
            A.SegmentBuilder sb = new A.SegmentBuilder();
            int itagNo = 0;
            foreach (C.FormattedChar c in text)
            {
                if (c.IsInlineTag)
                    sb.AppendInlineTag(Convert(itags[itagNo++]), c.IsFmtBold, c.IsFmtItalic, c.IsFmtUnderline, c.IsFmtSuper, c.IsFmtSub);
                else if (c.IsStructuralTag)
                    sb.AppendStructuralTag(c.IsFmtBold, c.IsFmtItalic, c.IsFmtUnderline, c.IsFmtSuper, c.IsFmtSub);
                else
                    sb.AppendChar(c.CharValue, c.IsFmtBold, c.IsFmtItalic, c.IsFmtUnderline, c.IsFmtSuper, c.IsFmtSub);
            }
            return sb.ToSegment();
        }

        public static C.Segment Convert(A.Segment seg)
        {
            if (seg == null)
                return null;
            C.SegmentBuilder sb = new C.SegmentBuilder();
            int itagNo = 0;
            for (int i = 0; i < seg.Length; i++)
            {
                A.FormattedChar c = seg[i];
                byte flags = (byte)((c.IsFmtBold ? C.FormattedChar.FMT_BIT_BOLD : 0) | (c.IsFmtItalic ? C.FormattedChar.FMT_BIT_ITALIC : 0)
                    | (c.IsFmtUnderline ? C.FormattedChar.FMT_BIT_UNDERLINE : 0) | (c.IsFmtSuper ? C.FormattedChar.FMT_BIT_SUPER : 0)
                    | (c.IsFmtSub ? C.FormattedChar.FMT_BIT_SUB : 0));
                if (c.IsInlineTag)
                    sb.AppendInlineTag(Convert(seg.ITags[itagNo++]), flags);
                else if (c.IsStructuralTag)
                    sb.AppendStructuralTag(flags);
                else
                    sb.AppendChar(c.CharValue, flags);
            }
            return sb.ToSegment();
        }

        public static A.Segment[] Convert(C.Segment[] segs)
        {
            return segs?.Select(s => Convert(s)).ToArray();
        }

        public static C.Segment[] Convert(A.Segment[] segs)
        {
            return segs?.Select(s => Convert(s)).ToArray();
        }

        /// <summary>
        /// The words of a core analysis of <paramref name="seg"/>'s converted form, given on the add-in segment.
        /// </summary>
        public static A.AnalyzedSegment Convert(A.Segment seg, C.AnalyzedSegment anSegment)
        {
            return new A.AnalyzedSegment(seg, anSegment.Words.Select(w => new A.AnalyzedSegment.Word { Start = w.Start, Length = w.Length, Punctuation = w.Punctuation, Asian = w.Asian }));
        }

        private static A.InlineTag Convert(C.InlineTag it)
        {
            return new A.InlineTag((A.InlineTagTypes)it.TagType, it.Name, it.Attributes.Select(a =>
                a.IsSeparateRowTranslatable ? new A.AttrValPair(a.Name, a.ValueRowGuid) : new A.AttrValPair(a.Name, a.ValueString, a.IsSelfContainedTranslatable)).ToArray());
        }

        private static C.InlineTag Convert(A.InlineTag it)
        {
            return new C.InlineTag((C.InlineTagTypes)it.TagType, it.Name, it.Attributes.Select(a =>
                a.IsSeparateRowTranslatable ? new C.AttrValPair(a.Name, a.ValueRowGuid) : new C.AttrValPair(a.Name, a.ValueString, a.IsSelfContainedTranslatable)).ToArray());
        }
    }
}
