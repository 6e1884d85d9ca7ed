/*
 * Reverses the accumulator's work. It spreads UTF-8 format ranges over a per-byte flag array, then
 * appends characters to a SegmentBuilder with the flags found at each character's first byte.
 * Characters must be fed in text order through Append, AppendSurrogatePair or AccountOffsetOnly,
 * because each call advances the shared UTF-8 offset by that text's byte count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace NGTM.Model.Helpers
{
    // Converts an UTF-8 FormatRange list into a char builder
    // iFormattedChar = String.IndexOf(iByteArray)
    public class FormattedCharAppender
    {
        int utf8Offset = 0;
        byte[] formatFlagsUTF8;

        public FormattedCharAppender(List<FormatRange> formatRanges, int utf16SegmentTextLength)
        {
            // Exactly three bytes are required for Kanji characters
            formatFlagsUTF8 = new byte[utf16SegmentTextLength * 3];
            // Without ranges the array stays all zero, so every character is appended with flag 0.
            if (formatRanges == null)
                return;

            int totalClampsCount = 0;
            foreach (var fr in formatRanges)
            {
                byte flags = (byte)fr.Type;
                int rangeStart = System.Math.Max(fr.UTF8Start, 0);
                int rangeEnd = System.Math.Min(fr.UTF8End, formatFlagsUTF8.Length);
                // Ranges are clipped to the array. For example, a range [10, 20) on a 12-byte
                // array covers only bytes 10 and 11, and it is counted once in the warning.
                if (rangeStart != fr.UTF8Start || rangeEnd != fr.UTF8End)
                    totalClampsCount++;
                for (int i = rangeStart; i < rangeEnd; i++)
                    formatFlagsUTF8[i] |= flags;
            }
            if (totalClampsCount > 0)
                Log.WriteWarning($"{totalClampsCount} NGTM format range(s) exceeded the segment text and were clamped to [0, {formatFlagsUTF8.Length}). " +
                    $"Segment text length: {utf16SegmentTextLength}, format ranges: {string.Join(", ", formatRanges.Select(r => $"{r.Type}[{r.UTF8Start}, {r.UTF8End})"))}.");
        }

        /// <summary>
        /// Advances past a character without appending it, so later characters still read the flags
        /// at their correct offset.
        /// </summary>
        public void AccountOffsetOnly(char segmentChar)
        {
            utf8Offset += Encoding.UTF8.GetByteCount(new char[] {segmentChar});
        }

        public void Append(SegmentBuilder segmentBuilder, char segmentChar)
        {
            segmentBuilder.AppendChar(segmentChar, formatFlagsUTF8[utf8Offset]);
            AccountOffsetOnly(segmentChar);
        }

        public void AppendSurrogatePair(SegmentBuilder segmentBuilder, char segmentChar, char nextSegmentChar)
        {
            // Both halves take the flags of the pair's first byte, and the offset moves by 4, the
            // pair's encoded length.
            byte b = formatFlagsUTF8[utf8Offset];
            segmentBuilder.AppendChar(segmentChar, b);
            segmentBuilder.AppendChar(nextSegmentChar, b);
            utf8Offset += Encoding.UTF8.GetByteCount(new char[] {segmentChar, nextSegmentChar});
        }
    }
}
