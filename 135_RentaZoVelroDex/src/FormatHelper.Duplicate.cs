/*
 * Supplies lookup tables that turn a one-byte text format code into the markup tags that open and
 * close that formatting: bold, italic, underline, superscript and subscript. Both tables use the
 * same keys, 1 through 23, so a caller looks up one code in each to wrap a run of text.
 */
using System.Collections.Generic;

namespace RentaZo.VelroDex
{
    public static class FormatHelper
    {
        /// <summary>
        /// Codes 1, 2, 4, 8 and 16 each stand for a single tag, and every other key lists the tags
        /// of the single codes that add up to it: 13 = 1 + 4 + 8 gives
        /// &lt;b&gt;&lt;u&gt;&lt;super&gt;.
        /// </summary>
        public static Dictionary<byte, string> FormatOpenTags
        {
            get
            {
                // A new dictionary is built on every read, so changes a caller makes to it never
                // reach other callers.
                return new Dictionary<byte, string>()
                {
                    { 1, "<b>" },
                    { 2, "<i>" },
                    { 3, "<b><i>" },
                    { 4, "<u>" },
                    { 5, "<b><u>" },
                    { 6, "<i><u>" },
                    { 7, "<b><i><u>" },
                    { 8, "<super>" },
                    { 9, "<b><super>" },
                    { 10, "<i><super>" },
                    { 11, "<b><i><super>" },
                    { 12, "<u><super>" },
                    { 13, "<b><u><super>" },
                    { 14, "<i><u><super>" },
                    { 15, "<b><i><u><super>" },
                    { 16, "<sub>" },
                    { 17, "<b><sub>" },
                    { 18, "<i><sub>" },
                    { 19, "<b><i><sub>" },
                    { 20, "<u><sub>" },
                    { 21, "<b><u><sub>" },
                    { 22, "<i><u><sub>" },
                    { 23, "<b><i><u><sub>" },
                };
            }
        }

        public static Dictionary<byte, string> FormatCloseTags
        {
            get
            {
                // Each read again returns a fresh dictionary; the indexer throws
                // KeyNotFoundException for a code outside 1 to 23, such as 0, while TryGetValue
                // returns false.
                return new Dictionary<byte, string>()
                {
                    { 1, "</b>" },
                    { 2, "</i>" },
                    { 3, "</b></i>" },
                    { 4, "</u>" },
                    { 5, "</b></u>" },
                    { 6, "</i></u>" },
                    { 7, "</b></i></u>" },
                    { 8, "</super>" },
                    { 9, "</b></super>" },
                    { 10, "</i></super>" },
                    { 11, "</b></i></super>" },
                    { 12, "</u></super>" },
                    { 13, "</b></u></super>" },
                    { 14, "</i></u></super>" },
                    { 15, "</b></i></u></super>" },
                    { 16, "</sub>" },
                    { 17, "</b></sub>" },
                    { 18, "</i></sub>" },
                    { 19, "</b></i></sub>" },
                    { 20, "</u></sub>" },
                    { 21, "</b></u></sub>" },
                    { 22, "</i></u></sub>" },
                    { 23, "</b></i></u></sub>" },
                };
            }
        }
    }
}
