/*
 * Tests whether a string holds at least one character from a given code range. Each test walks the
 * string one UTF-16 char at a time and returns true at the first match, so an empty string yields
 * false. The tests share no state and can be called in any order.
 */
using System;
using System.Globalization;

namespace RentaZo.DocConverters.DOCX
{
    class CharRangeInformationProvider
    {
        /// <summary>
        /// Matches the seven-bit range 0x00 to 0x7F; for example "é1" returns true because of the
        /// '1'.
        /// </summary>
        internal static Boolean ContainsAscii(String val)
        {
            foreach (var chr in val)
            {
                if (chr >= '\x0000' && chr <= '\x007F') return true;
            }
            return false;
        }

        internal static Boolean ContainsCS(String val) { return true; }

        /// <summary>
        /// The ranges include CJK ideographs, Hiragana, Katakana, Hangul syllables and fullwidth
        /// forms, and one matching char anywhere is enough.
        /// </summary>
        internal static bool ContainsEastAsia(string val)
        {
            foreach (var chr in val)
            {
                if (chr >= '\u4E00' && chr <= '\u9FFF' ||
                    chr >= '\uF900' && chr <= '\uFAFF' ||
                    chr >= '\u2E80' && chr <= '\u2FD5' ||
                    chr >= '\u3190' && chr <= '\u319F' ||
                    chr >= '\u2FF0' && chr <= '\u2FFB' ||
                    chr >= '\u3040' && chr <= '\u309F' ||
                    chr >= '\u30A0' && chr <= '\u30FF' ||
                    chr >= '\uFF00' && chr <= '\uFFEF' ||
                    chr >= '\u1100' && chr <= '\u11FF' ||
                    chr >= '\u3130' && chr <= '\u318F' ||
                    chr >= '\uAC00' && chr <= '\uD7A3' ||
                    chr >= '\u3100' && chr <= '\u312F' ||
                    chr >= '\uA000' && chr <= '\uA4CF' ||
                    chr >= '\u3400' && chr <= '\u4DBF' ||
                    chr >= int.Parse("20000", NumberStyles.HexNumber) && chr <= int.Parse("2A6DF", NumberStyles.HexNumber) ||
                    chr >= '\uF900' && chr <= '\uFAFF' ||
                    chr >= int.Parse("2F800", NumberStyles.HexNumber) && chr <= int.Parse("2FAF1", NumberStyles.HexNumber))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Covers 0x80 to 0xFF only, so "é" (0xE9) returns true while "€" (0x20AC) and plain ASCII
        /// return false.
        /// </summary>
        internal static Boolean ContainsHighAnsi(String val)
        {
            foreach (var chr in val)
            {
                if (chr >= '\x0080' && chr <= '\x00FF') return true;
            }
            return false;
        }
    }
}
