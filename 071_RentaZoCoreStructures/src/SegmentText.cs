/*
 * Read-only formatted text that enumerates FormattedChar values and is indexed by CharIndex. It
 * can build plain text, take substrings and search for another SegmentText.
 */
using System.Collections.Generic;

namespace RentaZo.CoreStructures
{
    public interface SegmentText : IEnumerable<FormattedChar>
    {
        int Length { get; }
        string StoredText { get; }

        int GetInlineTagIndex(CharIndex pos);
        FormattedChar this[CharIndex pos] { get; }
        string BuildPlainText();
        SegmentText Substring(CharIndex startIndex, int length = -1);
        CharIndex IndexOf(SegmentText segmentText, CharIndex startfrom, bool disregardFormatting = true);
    }
}
