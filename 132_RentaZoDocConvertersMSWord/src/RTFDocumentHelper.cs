using System;
using System.Text;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MSWord
{
    /// <summary>
    /// Written from its callers (the two-column RTF exporters of 120/214; no part holds it): encodes characters
    /// and strings as RTF text, code page characters as \'hh escapes, the others as \uN escapes.
    /// The uc argument is the \uc count in force where the text is written: the number of fallback characters
    /// a reader skips after each \uN. Left out, it is 0, what the two-column RTF header declares (\uc0).
    /// </summary>
    public static class RTFDocumentHelper
    {
        /// <summary>
        /// The code point of the character (what the callers compare with the CJK ranges).
        /// </summary>
        public static int GetUnicodeValueOfChar(char c)
        {
            return (int)c;
        }

        /// <summary>
        /// \uN with N the signed 16-bit value RTF asks for, followed by uc '?' fallback characters
        /// (or by the space that ends the keyword when uc is 0).
        /// </summary>
        public static string GetCharacterValueUnicode(int value, int uc = 0)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"\u");
            sb.Append((short)value);
            if (uc <= 0)
                sb.Append(' ');
            else
                sb.Append('?', uc);
            return sb.ToString();
        }

        /// <summary>
        /// One character as RTF text: the RTF special characters escaped, ASCII as is, characters of the code page
        /// as \'hh (one escape a byte), every other character as a \uN escape.
        /// </summary>
        public static string SetCharacter(char c, int codepage, int uc = 0)
        {
            switch (c)
            {
                case '\\':
                    return @"\\";
                case '{':
                    return @"\{";
                case '}':
                    return @"\}";
                case '\t':
                    return @"\tab ";
            }

            if (c >= 0x20 && c < 0x80)
                return c.ToString();

            if (c < 0x20)
                return @"\'" + ((int)c).ToString("x2");

            if (CodePageDetector.GetDetector(codepage).isThisCharPartOfTheEncoding(c))
            {
                byte[] bytes = Encoding.GetEncoding(codepage).GetBytes(new[] { c });
                StringBuilder sb = new StringBuilder();
                foreach (byte b in bytes)
                {
                    sb.Append(@"\'");
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }

            return GetCharacterValueUnicode(c, uc);
        }

        /// <summary>
        /// One character for an RTF stream written directly: a character of the code page as SetCharacter gives it,
        /// any other as a \uN escape in its own group in the Unicode font.
        /// </summary>
        public static string SetCharacterForDirectRTFStream(char c, int codepage, int uc, int unicodeFont)
        {
            if (c < 0x80 || CodePageDetector.GetDetector(codepage).isThisCharPartOfTheEncoding(c))
                return SetCharacter(c, codepage, uc);

            return @"{\f" + unicodeFont + GetCharacterValueUnicode(c, uc) + "}";
        }

        /// <summary>
        /// A string for an RTF stream written directly, character by character (SetCharacterForDirectRTFStream).
        /// </summary>
        public static string SetStringForDirectRTFStream(string s, int codepage, int uc, int unicodeFont)
        {
            if (s == null)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
                sb.Append(SetCharacterForDirectRTFStream(c, codepage, uc, unicodeFont));
            return sb.ToString();
        }

        /// <summary>
        /// As SetStringForDirectRTFStream, with the XML special characters written as entities first
        /// (tag attribute values).
        /// </summary>
        public static string SetStringEscapedForDirectRTFStream(string s, int codepage, int uc, int unicodeFont)
        {
            if (s == null)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                switch (c)
                {
                    case '&':
                        sb.Append("&amp;");
                        break;
                    case '\'':
                        sb.Append("&apos;");
                        break;
                    case '"':
                        sb.Append("&quot;");
                        break;
                    case '>':
                        sb.Append("&gt;");
                        break;
                    case '<':
                        sb.Append("&lt;");
                        break;
                    default:
                        sb.Append(SetCharacterForDirectRTFStream(c, codepage, uc, unicodeFont));
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
