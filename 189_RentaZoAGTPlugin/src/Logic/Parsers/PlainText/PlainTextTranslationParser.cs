/*
 * Turns a machine translation returned as plain text into a segment. The trimmed text becomes one
 * run whose characters all take the bold, italic and underline state the source text has
 * throughout, never superscript or subscript. Every structural and inline tag of the source is
 * then appended after that text, in source order, so the tags follow the text rather than sitting
 * inside it.
 */
using System;

using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.AGTPlugin.Logic.Parsers.PlainText
{
    class PlainTextTranslationParser: ITranslationParser
    {
        #region ITranslationParser members

        public TranslationResult ParseTranslation(Segment source, string translation)
        {
            var (isBold, isItalic, isUnderline) = GetFormattingInfo(source);

            // The translation must not be null, since Trim is called on it; whitespace at both
            // ends is dropped before building.
            translation = translation.Trim();
            
            var segmentBuilder = new SegmentBuilder();
            foreach (char chr in translation)
            {
                segmentBuilder.AppendChar(chr, isBold, isItalic, isUnderline, false, false);
            }

            // Positions that are neither structural nor inline tags, plain text included, are
            // skipped; each tag appended keeps its own source formatting.
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i].IsStructuralTag)
                {
                    segmentBuilder.AppendStructuralTag(source[i].Formatting);
                }
                else if (source[i].IsInlineTag)
                {
                    InlineTag inlineTag = source.GetInlineTagAtPos(i);
                    segmentBuilder.AppendInlineTag(inlineTag, source[i].Formatting);
                }
            }

            return new TranslationResult { Translation = segmentBuilder.ToSegment() };

        }

        #endregion ITranslationParser members

        #region Formatting

        /// <summary>
        /// A style counts only if every non-marker character has it: in "ab" with only "a" bold,
        /// bold comes back false. An empty or all-marker segment gives no styles.
        /// </summary>
        private static (bool isBold, bool isItalic, bool isUnderline) GetFormattingInfo(Segment segm)
        {
            if (segm.Length == 0) return (false, false, false);

            var firstCrtChar = -1;
            for (int i = 0; i < segm.Length; i++)
            {
                if (!segm[i].IsMarker)
                {
                    firstCrtChar = i;
                    break;
                }
            }

            if (firstCrtChar == -1) return (false, false, false);

            var bold = true;
            var italic = true;
            var underline = true;

            for (int i = firstCrtChar; i < segm.Length; i++)
            {
                if (!segm[i].IsMarker)
                {
                    if (!segm[i].IsFmtBold) bold = false;
                    if (!segm[i].IsFmtItalic) italic = false;
                    if (!segm[i].IsFmtUnderline) underline = false;
                }
            }

            return (bold, italic, underline);
        }

        #endregion
    }
}
