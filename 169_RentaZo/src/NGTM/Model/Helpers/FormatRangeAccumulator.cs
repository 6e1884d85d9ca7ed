/*
 * Turns a sequence of formatted characters into a list of format ranges measured in UTF-8 byte
 * offsets. Callers feed characters in text order through Add, using the two-character overload for
 * surrogate pairs, and then call Finish once. Each call first records flag changes at the current
 * offset and then advances the offset by the character's UTF-8 length. After Finish the list is
 * handed over and every further call throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.CoreStructures;
using NGTM.Model.Helpers;

namespace NGTM.Model.Helpers
{
    // Converts a FormattedChar array into an UTF-8 FormatRange list
    // Assumes that each utf8 character coming from proper string.ToUTF8Bytes conversion
    // iFormattedChar = String.IndexOf(iByteArray)
    public class FormatRangeAccumulator
    {
        List<FormatRange> formatRanges = new List<FormatRange>();
        /// <summary>
        /// Holds one start offset per format bit, 0 to 5, or -1 while that bit's range is closed.
        /// </summary>
        int[] formatRangeStarts = { -1, -1, -1, -1, -1, -1 };
        byte prevFormatFlags = 0;
        int utf8Offset = 0;

        public void Add(FormattedChar formattedChar)
        {
            if (formatRanges == null)
                throw new ArgumentOutOfRangeException("Format range accumulation is already finished.");

            UpdateFormatRanges(formattedChar.Flags);
            utf8Offset += Encoding.UTF8.GetByteCount(new char[] {formattedChar.CharValue});
        }

        public void Add(FormattedChar formattedChar, FormattedChar nextFormattedChar)
        {
            if (formatRanges == null)
                throw new ArgumentOutOfRangeException("Format range accumulation is already finished.");
            
            UpdateFormatRanges(formattedChar.Flags);
            // Flags come from the first char only. Counting the pair together gives 4 bytes,
            // whereas counting each surrogate alone would give 3 each, because a lone surrogate
            // encodes as a replacement character.
            utf8Offset += Encoding.UTF8.GetByteCount(new char[] {formattedChar.CharValue, nextFormattedChar.CharValue});
        }

        /// <summary>
        /// Closes every open range at the current offset, then skips utf8Length bytes that carry no
        /// format.
        /// </summary>
        public void CloseFormatRanges(int utf8Length)
        {
            if (formatRanges == null)
                throw new ArgumentOutOfRangeException("Format range accumulation is already finished.");

            UpdateFormatRanges(0);
            utf8Offset += utf8Length;
        }

        void UpdateFormatRanges(byte formatFlags)
        {
            // Returning early when nothing changed keeps the per-character cost low for long runs
            // of identical formatting.
            if (formatFlags == prevFormatFlags)
                return;

            for (int i = 0; i < formatRangeStarts.Length; i++)
            {
                byte mask = (byte)(1 << i);

                // A bit turning on opens a range at the current offset, and a bit turning off
                // emits [start, offset) typed by that bit. Example: flags 0, then 1 from byte 2,
                // then 0 from byte 5, emit one range (2, 5) of type 1. Only the six low bits can
                // open or close ranges.
                if ((formatFlags & mask) > (prevFormatFlags & mask))
                {
                    formatRangeStarts[i] = utf8Offset;
                }
                else if ((formatFlags & mask) < (prevFormatFlags & mask))
                {
                    formatRanges.Add(new FormatRange(formatRangeStarts[i], utf8Offset, (FormatRange.FormatRangeType)mask));
                    formatRangeStarts[i] = -1;
                }
            }

            prevFormatFlags = formatFlags;
        }

        public List<FormatRange> Finish()
        {
            if (formatRanges == null)
                throw new ArgumentOutOfRangeException("Format range accumulation is already finished.");

            CloseFormatRanges(0);
            
            List<FormatRange> returnVal = formatRanges;
            // Setting the list to null marks the accumulator finished and passes ownership of the
            // returned list to the caller.
            formatRanges = null;
            return returnVal;
        }
    }
}
