/*
 * Maps a byte of combined text-style flags to the HTML-like open and close tag strings for that
 * style. In both tables the key is a sum of bits: 1 bold, 2 italic, 4 underline, 8 superscript and
 * 16 subscript. For example, 13 = 1 + 4 + 8 gives "<b><u><super>". Superscript and subscript never
 * appear together, so the keys stop at 23.
 */
using System.Collections.Generic;

namespace RentaZo.VelroDex
{
    public static class FormatHelper
    {
        public static Dictionary<byte, string> FormatOpenTags
        {
            get
            {
                // Each get builds a fresh dictionary, so a caller may change the returned copy
                // without affecting later reads. Key 0 and keys above 23 are absent, and indexing
                // with them throws KeyNotFoundException.
                return new Dictionary<byte, string>
                {
                    {1, "<b>"},
                    {2, "<i>"},
                    {3, "<b><i>"},
                    {4, "<u>"},
                    {5, "<b><u>"},
                    {6, "<i><u>"},
                    {7, "<b><i><u>"},
                    {8, "<super>"},
                    {9, "<b><super>"},
                    {10, "<i><super>"},
                    {11, "<b><i><super>"},
                    {12, "<u><super>"},
                    {13, "<b><u><super>"},
                    {14, "<i><u><super>"},
                    {15, "<b><i><u><super>"},
                    {16, "<sub>"},
                    {17, "<b><sub>"},
                    {18, "<i><sub>"},
                    {19, "<b><i><sub>"},
                    {20, "<u><sub>"},
                    {21, "<b><u><sub>"},
                    {22, "<i><u><sub>"},
                    {23, "<b><i><u><sub>"}
                };
            }
        }

        public static Dictionary<byte, string> FormatCloseTags
        {
            get
            {
                // Uses the same keys as FormatOpenTags, so a style byte looked up in both tables
                // yields the matching open and close strings.
                return new Dictionary<byte, string>
                {
                    {1, "</b>"},
                    {2, "</i>"},
                    {3, "</b></i>"},
                    {4, "</u>"},
                    {5, "</b></u>"},
                    {6, "</i></u>"},
                    {7, "</b></i></u>"},
                    {8, "</super>"},
                    {9, "</b></super>"},
                    {10, "</i></super>"},
                    {11, "</b></i></super>"},
                    {12, "</u></super>"},
                    {13, "</b></u></super>"},
                    {14, "</i></u></super>"},
                    {15, "</b></i></u></super>"},
                    {16, "</sub>"},
                    {17, "</b></sub>"},
                    {18, "</i></sub>"},
                    {19, "</b></i></sub>"},
                    {20, "</u></sub>"},
                    {21, "</b></u></sub>"},
                    {22, "</i></u></sub>"},
                    {23, "</b></i></u></sub>"}
                };
            }
        }
    }
}
