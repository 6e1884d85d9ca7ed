// Written from its callers (no part holds it): the character codes of MIF's "\x" escapes. FrameMaker writes them in the
// encoding of the current font (FEncoding): FrameRoman for Western text (its codes 0x80-0xFF as in Mac Roman), the
// double-byte Asian encodings by their code pages, and its own codes below 0x20 for special spaces and hyphens.
using System;
using System.Text;

namespace RentaZo.DocConverters.MIF
{
    internal static class CharConverter
    {
        const string FrameRomanHigh =
            "\u00C4\u00C5\u00C7\u00C9\u00D1\u00D6\u00DC\u00E1\u00E0\u00E2\u00E4\u00E3\u00E5\u00E7\u00E9\u00E8" +
            "\u00EA\u00EB\u00ED\u00EC\u00EE\u00EF\u00F1\u00F3\u00F2\u00F4\u00F6\u00F5\u00FA\u00F9\u00FB\u00FC" +
            "\u2020\u00B0\u00A2\u00A3\u00A7\u2022\u00B6\u00DF\u00AE\u00A9\u2122\u00B4\u00A8\u2260\u00C6\u00D8" +
            "\u221E\u00B1\u2264\u2265\u00A5\u00B5\u2202\u2211\u220F\u03C0\u222B\u00AA\u00BA\u03A9\u00E6\u00F8" +
            "\u00BF\u00A1\u00AC\u221A\u0192\u2248\u2206\u00AB\u00BB\u2026\u00A0\u00C0\u00C3\u00D5\u0152\u0153" +
            "\u2013\u2014\u201C\u201D\u2018\u2019\u00F7\u25CA\u00FF\u0178\u2044\u20AC\u2039\u203A\uFB01\uFB02" +
            "\u2021\u00B7\u201A\u201E\u2030\u00C2\u00CA\u00C1\u00CB\u00C8\u00CD\u00CE\u00CF\u00CC\u00D3\u00D4" +
            "\uF8FF\u00D2\u00DA\u00DB\u00D9\u0131\u02C6\u02DC\u00AF\u02D8\u02D9\u02DA\u00B8\u02DD\u02DB\u02C7";

        // FrameMaker's own codes below 0x20: numeric, non-breaking, thin, en and em space, hard hyphen.
        static readonly int[,] Specials = { { 0x10, 0x2007 }, { 0x11, 0x00A0 }, { 0x12, 0x2009 }, { 0x13, 0x2002 }, { 0x14, 0x2003 }, { 0x15, 0x2011 } };

        /// <summary>The Unicode code point of an escaped character code in the given FEncoding (null: FrameRoman).</summary>
        public static int convert(int code, string encoding)
        {
            Encoding asian = AsianEncoding(encoding);
            if (asian != null && code > 0x7F)
            {
                byte[] bytes = code > 0xFF ? new[] { (byte)(code >> 8), (byte)code } : new[] { (byte)code };
                string s = asian.GetString(bytes);
                if (s.Length == 1)
                    return s[0];
            }
            for (int i = 0; i < Specials.GetLength(0); i++)
                if (Specials[i, 0] == code)
                    return Specials[i, 1];
            if (code >= 0x80 && code <= 0xFF)
                return FrameRomanHigh[code - 0x80];
            return code;
        }

        /// <summary>The character code of a character in the given FEncoding (null: FrameRoman); '?' where it has none.</summary>
        public static int encode(char c, string encoding)
        {
            Encoding asian = AsianEncoding(encoding);
            if (asian != null)
            {
                byte[] bytes = asian.GetBytes(new[] { c });
                int code = 0;
                foreach (byte b in bytes)
                    code = (code << 8) | b;
                return code;
            }
            for (int i = 0; i < Specials.GetLength(0); i++)
                if (Specials[i, 1] == c)
                    return Specials[i, 0];
            int index = FrameRomanHigh.IndexOf(c);
            if (index >= 0)
                return 0x80 + index;
            return c < 0x80 ? c : '?';
        }

        /// <summary>The character as MIF 7 writes it unescaped (ASCII), else -1: it must be escaped in its encoding.</summary>
        public static int convertToAscii(char c)
        {
            return c < 0x80 ? c : -1;
        }

        static Encoding AsianEncoding(string encoding)
        {
            if (string.IsNullOrEmpty(encoding))
                return null;
            int codePage;
            if (encoding.IndexOf("ShiftJIS", StringComparison.OrdinalIgnoreCase) >= 0)
                codePage = 932;
            else if (encoding.IndexOf("BIG5", StringComparison.OrdinalIgnoreCase) >= 0)
                codePage = 950;
            else if (encoding.IndexOf("GB2312", StringComparison.OrdinalIgnoreCase) >= 0)
                codePage = 936;
            else if (encoding.IndexOf("KSC5601", StringComparison.OrdinalIgnoreCase) >= 0)
                codePage = 949;
            else
                return null;
            try
            {
                return Encoding.GetEncoding(codePage);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
