using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Maps MIF special characters: the names of &lt;Char&gt; elements and the "\xNN " codes of
    /// the FrameMaker character set (codes 0x80-0xFF as in Mac Roman) to and from Unicode.
    /// </summary>
    public class CharacterMapping
    {
        public static CharacterMapping Instance { get; } = new CharacterMapping();

        private const string StartOfHeadingPlaceholder = "<mmqReplacedStartOfHeadingCharacter>";

        private static readonly Dictionary<string, string> charNames = new Dictionary<string, string>
        {
            { "Tab", "\t" }, { "HardSpace", "\u00A0" }, { "DiscHyphen", "\u00AD" }, { "SoftHyphen", "\u00AD" },
            { "HardHyphen", "\u2011" }, { "NoHyphen", "\u200D" }, { "Cent", "\u00A2" }, { "Pound", "\u00A3" },
            { "Yen", "\u00A5" }, { "EnDash", "\u2013" }, { "EmDash", "\u2014" }, { "Dagger", "\u2020" },
            { "DoubleDagger", "\u2021" }, { "Bullet", "\u2022" }, { "HardReturn", "\u2028" },
            { "NumberSpace", "\u2007" }, { "ThinSpace", "\u2009" }, { "EnSpace", "\u2002" }, { "EmSpace", "\u2003" }
        };

        // FrameMaker control codes below 0x20; the spaces first, as they are the "special white spaces".
        private static readonly Dictionary<char, int> controlCodes = new Dictionary<char, int>
        {
            { '\u2007', 0x10 }, { '\u00A0', 0x11 }, { '\u2009', 0x12 }, { '\u2002', 0x13 }, { '\u2003', 0x14 },
            { '\u2011', 0x15 }, { '\u2010', 0x15 }, { '\u00AD', 0x04 }, { '\u200D', 0x05 }, { '\r', 0x09 }, { '\u240D', 0x09 }
        };

        private static readonly char[] specialWhiteSpaces = { '\u2007', '\u00A0', '\u2009', '\u2002', '\u2003' };

        private static readonly Encoding macRoman = Encoding.GetEncoding(10000);

        public string ConvertMifCharNameToChar(string charName)
        {
            return charNames.TryGetValue(charName, out string c) ? c : string.Empty;
        }

        /// <summary>The &lt;Char&gt; name of the character, or string.Empty when it has none.</summary>
        public string ConvertCharToMifCharName(string character)
        {
            return charNames.FirstOrDefault(p => p.Value == character && p.Key != "SoftHyphen").Key ?? string.Empty;
        }

        /// <summary>The &lt;Char&gt; element for the import's "hr", "hy" and "mq:ch" (tab) tags.</summary>
        public IMifNode GenerateCharElement(SectionTag itag)
        {
            switch (itag.Name)
            {
                case "hr": return new MifElement("Char", "HardReturn");
                case "hy": return new MifElement("Char", "HardHyphen");
                default: return new MifElement("Char", ConvertCharToMifCharName(itag.Attributes.Find(x => x.Name == "val").Value));
            }
        }

        public bool IsSpecialWhiteSpaceChar(char c)
        {
            return specialWhiteSpaces.Contains(c);
        }

        /// <summary>
        /// Writes characters of an exported value as "\xNN " codes: only the special white spaces,
        /// the characters a referenced element writes as codes, or every character outside ASCII.
        /// </summary>
        public string ReplaceUnicodeWithAscii(string text, AsciiConversionTypeEnum conversionType)
        {
            if (string.IsNullOrEmpty(text) || conversionType == AsciiConversionTypeEnum.None)
                return text;
            if (conversionType == AsciiConversionTypeEnum.ImitateReferencedElementExportBehavior)
                return text.Replace("\t", "\\t").Replace("\r", "\\x09 ").Replace("\u2007", "\\x10 ").Replace("\u00A0", "\\x11 ")
                    .Replace("\u2002", "\\x13 ").Replace("\u2011", "\\x15 ").Replace("\u240D", "\\x09 ");

            StringBuilder sb = new StringBuilder();
            string rest = text.Replace(StartOfHeadingPlaceholder, "\u0001");
            foreach (char c in rest)
            {
                if (conversionType == AsciiConversionTypeEnum.OnlySpecialWhiteSpaceCharacter)
                    sb.Append(IsSpecialWhiteSpaceChar(c) ? code(controlCodes[c]) : c.ToString());
                else if (c == '\u0001')
                    sb.Append(code(1));
                else if (controlCodes.TryGetValue(c, out int cc))
                    sb.Append(code(cc));
                else if (c > 0x7F && macRoman.GetString(macRoman.GetBytes(c.ToString())) == c.ToString())
                    sb.Append(code(macRoman.GetBytes(c.ToString())[0]));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the "\xNN " codes of an imported value back into characters. The start-of-heading
        /// code (which XML cannot hold) becomes a placeholder that the export turns back.
        /// </summary>
        public string ReplaceAsciiCharCodes(string text, MifElementStore mifElementStore)
        {
            if (string.IsNullOrEmpty(text) || !text.Contains("\\x"))
                return text;
            return Regex.Replace(text, @"\\x([0-9a-fA-F]{2}) ?", m =>
            {
                int value = Convert.ToInt32(m.Groups[1].Value, 16);
                if (value == 1)
                    return StartOfHeadingPlaceholder;
                if (value >= 0x80)
                    return macRoman.GetString(new[] { (byte)value });
                char ch = controlCodes.FirstOrDefault(p => p.Value == value).Key;
                return ch != '\0' ? ch.ToString() : m.Value;
            });
        }

        private static string code(int value)
        {
            return "\\x" + value.ToString("x2") + " ";
        }
    }
}
