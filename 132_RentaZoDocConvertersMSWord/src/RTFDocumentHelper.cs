using System;
using System.Collections.Generic;
using System.Text;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSWord
{
    /// <summary>
    /// Written from its callers (the two-column RTF exporters of 120/214; no part holds it): encodes characters
    /// and strings as RTF text, code page characters as \'hh escapes, the others as \uN escapes.
    /// The uc argument is the \uc count in force where the text is written: the number of fallback characters
    /// a reader skips after each \uN. Left out, it is 0, what the two-column RTF header declares (\uc0).
    /// The keyword tables and the members below them are written from the Word (RTF) filter's reader and writer
    /// (MSWordConverter, Group, SmartKeyword, PlainText, TradosRTFHelper; 133's bilingual RTF writer): which
    /// control words hide, show or drop a group, stand for a character, end a segment, are character formatting
    /// (after the RTF specification); the \fcharset code pages; the \'hh decoding; a segment part's text,
    /// formatting and inline tags written back as RTF.
    /// </summary>
    public static class RTFDocumentHelper
    {
        /// <summary>
        /// The reader's rules (GetKeywordRule), after the RTF specification: destinations whose text is no
        /// document text hide their group (\* marks every ignorable destination; \listtext and \pntext hold the
        /// list numbers for readers without lists), pure metadata groups are dropped, symbol control words become
        /// their character, breaks end a segment (a footnote's text is a segment of its own), and control words
        /// that change nothing visible in running text are ignored (no segment part break).
        /// </summary>
        private static readonly KeywordRule[] keywordRules = new KeywordRule[]
        {
            new KeywordRule("*", true, false, GroupShowState.Hide, ReplacementState.NoReplace, '\0'),
            new KeywordRule("fonttbl", true, false, GroupShowState.Hide, ReplacementState.NoReplace, '\0'),
            new KeywordRule("colortbl", true, false, GroupShowState.Hide, ReplacementState.NoReplace, '\0'),
            new KeywordRule("stylesheet", true, false, GroupShowState.Hide, ReplacementState.NoReplace, '\0'),
            new KeywordRule("info", true, false, GroupShowState.Hide, ReplacementState.NoReplace, '\0'),
            new KeywordRule("pict", true, false, GroupShowState.Hide, ReplacementState.NoReplace, '\0'),
            new KeywordRule("nonshppict", true, false, GroupShowState.Hide, ReplacementState.NoReplace, '\0'),
            new KeywordRule("listtext", true, false, GroupShowState.Hide, ReplacementState.NoReplace, '\0'),
            new KeywordRule("pntext", true, false, GroupShowState.Hide, ReplacementState.NoReplace, '\0'),
            new KeywordRule("rsidtbl", true, true, GroupShowState.Remove, ReplacementState.NoReplace, '\0'),
            new KeywordRule("generator", true, true, GroupShowState.Remove, ReplacementState.NoReplace, '\0'),
            new KeywordRule("emdash", true, false, GroupShowState.Default, ReplacementState.Replace, '\u2014'),
            new KeywordRule("endash", true, false, GroupShowState.Default, ReplacementState.Replace, '\u2013'),
            new KeywordRule("emspace", true, false, GroupShowState.Default, ReplacementState.Replace, '\u2003'),
            new KeywordRule("enspace", true, false, GroupShowState.Default, ReplacementState.Replace, '\u2002'),
            new KeywordRule("qmspace", true, false, GroupShowState.Default, ReplacementState.Replace, '\u2005'),
            new KeywordRule("bullet", true, false, GroupShowState.Default, ReplacementState.Replace, '\u2022'),
            new KeywordRule("lquote", true, false, GroupShowState.Default, ReplacementState.Replace, '\u2018'),
            new KeywordRule("rquote", true, false, GroupShowState.Default, ReplacementState.Replace, '\u2019'),
            new KeywordRule("ldblquote", true, false, GroupShowState.Default, ReplacementState.Replace, '\u201C'),
            new KeywordRule("rdblquote", true, false, GroupShowState.Default, ReplacementState.Replace, '\u201D'),
            new KeywordRule("zwj", true, false, GroupShowState.Default, ReplacementState.Replace, '\u200D'),
            new KeywordRule("zwnj", true, false, GroupShowState.Default, ReplacementState.Replace, '\u200C'),
            new KeywordRule("ltrmark", true, false, GroupShowState.Default, ReplacementState.Replace, '\u200E'),
            new KeywordRule("rtlmark", true, false, GroupShowState.Default, ReplacementState.Replace, '\u200F'),
            new KeywordRule("_", true, false, GroupShowState.Default, ReplacementState.Replace, '\u2011'),
            new KeywordRule("par", true, false, GroupShowState.Default, ReplacementState.ReplaceSegmentBreak, '\0'),
            new KeywordRule("sect", true, false, GroupShowState.Default, ReplacementState.ReplaceSegmentBreak, '\0'),
            new KeywordRule("page", true, false, GroupShowState.Default, ReplacementState.ReplaceSegmentBreak, '\0'),
            new KeywordRule("column", true, false, GroupShowState.Default, ReplacementState.ReplaceSegmentBreak, '\0'),
            new KeywordRule("cell", true, false, GroupShowState.Default, ReplacementState.ReplaceSegmentBreak, '\0'),
            new KeywordRule("row", true, false, GroupShowState.Default, ReplacementState.ReplaceSegmentBreak, '\0'),
            new KeywordRule("nestcell", true, false, GroupShowState.Default, ReplacementState.ReplaceSegmentBreak, '\0'),
            new KeywordRule("nestrow", true, false, GroupShowState.Default, ReplacementState.ReplaceSegmentBreak, '\0'),
            new KeywordRule("footnote", true, false, GroupShowState.Default, ReplacementState.ReplaceSegmentBreak, '\0'),
            new KeywordRule("lang", false, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("alang", false, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("noproof", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("loch", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("hich", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("dbch", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("rtlch", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("ltrch", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("fcs", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("af", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("afs", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("insrsid", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("charrsid", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
            new KeywordRule("delrsid", true, false, GroupShowState.Default, ReplacementState.Ignore, '\0'),
        };

        /// <summary>
        /// Character formatting that the filter turns into the segments' bold, italic, underline, superscript
        /// and subscript (and writes back from them); other formatting stays in the document.
        /// </summary>
        private static readonly HashSet<string> formatKeywords = new HashSet<string>
        {
            "b", "i", "ul", "ulnone", "super", "sub", "nosupersub"
        };

        /// <summary>
        /// Control words that the RTF specification allows only at the start of a group: the destinations
        /// (and \*). They cannot be moved into another group.
        /// </summary>
        private static readonly HashSet<string> destinationKeywords = new HashSet<string>
        {
            "*", "fonttbl", "colortbl", "stylesheet", "info", "pict", "nonshppict", "shppict", "object", "objdata",
            "result", "field", "fldinst", "fldrslt", "footnote", "annotation", "header", "headerl", "headerr",
            "headerf", "footer", "footerl", "footerr", "footerf", "listtext", "pntext", "xe", "tc", "txe",
            "bkmkstart", "bkmkend", "shp", "shpinst", "shptxt", "shprslt", "dptxbxtext", "listtable",
            "listoverridetable", "revtbl", "rsidtbl", "generator", "upr", "ud"
        };

        /// <summary>
        /// Revision session ids: they tell only which editing session wrote a run, and make otherwise equal
        /// groups differ.
        /// </summary>
        private static readonly HashSet<string> unusedKeywords = new HashSet<string>
        {
            "insrsid", "charrsid", "delrsid", "pararsid", "sectrsid", "tblrsid", "styrsid"
        };

        /// <summary>
        /// The first rule for the keyword: a rule of fullMatch takes the keyword itself, another every keyword
        /// starting with it (lang: lang, langfe, langnp, langfenp). Null when the keyword has no rule.
        /// </summary>
        public static KeywordRule GetKeywordRule(SmartKeyword keyword)
        {
            foreach (KeywordRule rule in keywordRules)
            {
                if (rule.fullMatch ? keyword.KeywordBase == rule.keyword : keyword.KeywordBase.StartsWith(rule.keyword))
                    return rule;
            }
            return null;
        }

        /// <summary>
        /// Whether the keyword is character formatting the segments carry (\b, \i, \ul, \ulnone, \super, \sub,
        /// \nosupersub, with or without parameter).
        /// </summary>
        public static bool IsFormatKeyword(SmartKeyword keyword)
        {
            return formatKeywords.Contains(keyword.KeywordBase);
        }

        /// <summary>
        /// Whether the keyword may be dropped from the document model (revision session ids).
        /// </summary>
        public static bool IsUnusedKeyword(string keywordBase)
        {
            return unusedKeywords.Contains(keywordBase);
        }

        /// <summary>
        /// Whether the keyword may move into another group when two groups are unified: every keyword but
        /// \* and the destinations, which must open their group.
        /// </summary>
        public static bool IsGroupMergableKeyword(SmartKeyword keyword)
        {
            return !destinationKeywords.Contains(keyword.KeywordBase);
        }

        /// <summary>
        /// Whether the group holds a keyword of the same name (parameter not compared).
        /// </summary>
        public static bool HasKeyword(SmartKeyword keyword, Group group)
        {
            return group.HasKeyword(keyword.KeywordBase);
        }

        /// <summary>
        /// Whether the group or one of the groups it lies in holds a keyword of the same name, e.g. whether a
        /// group lies in the style sheet.
        /// </summary>
        public static bool HasKeywordInAParent(SmartKeyword keyword, Group group)
        {
            for (Group g = group; g != null; g = g.Parent)
            {
                if (g.HasKeyword(keyword.KeywordBase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Whether every keyword of the first group stands in the second one too (same name and parameter,
        /// same text for hidden text); called both ways to compare the two groups' keywords.
        /// </summary>
        public static bool HaveSameKeywords(Group group1, Group group2)
        {
            foreach (SmartKeyword kw1 in group1.Keywords)
            {
                bool found = false;
                foreach (SmartKeyword kw2 in group2.Keywords)
                {
                    if (isSameKeyword(kw1, kw2))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// How many times the keyword (same name and parameter) stands in the group's slots before the index,
        /// counted back until the same keyword with another parameter (from which on the one at the index
        /// is no repeat). Both returned and given out.
        /// </summary>
        public static int CountSameKeywordsBefore(SmartKeyword keyword, Group group, int index, out int count)
        {
            count = 0;
            for (int i = index - 1; i >= 0; i--)
            {
                SmartKeyword kw = group.Slots[i] as SmartKeyword;
                if (kw == null || kw.KeywordBase != keyword.KeywordBase)
                    continue;
                if (kw.Number != keyword.Number)
                    break;
                count++;
            }
            return count;
        }

        private static bool isSameKeyword(SmartKeyword kw1, SmartKeyword kw2)
        {
            return kw1.KeywordBase == kw2.KeywordBase && kw1.Number == kw2.Number
                && (kw1.KeywordBase != "" || kw1.Whole == kw2.Whole);
        }

        /// <summary>
        /// The code page of an \fcharset value (RTF specification). The symbol character set gives
        /// Int32.MaxValue: the reader keeps such text as \'hh and \uN keywords, undecoded. 0 (ANSI), 1
        /// (default) and unknown sets give 1252.
        /// </summary>
        public static int TranslateCodepage(int charset)
        {
            switch (charset)
            {
                case 2: return Int32.MaxValue;
                case 77: return 10000;
                case 78: return 10001;
                case 79: return 10003;
                case 80: return 10008;
                case 81: return 10002;
                case 83: return 10005;
                case 84: return 10004;
                case 85: return 10006;
                case 86: return 10081;
                case 87: return 10021;
                case 88: return 10029;
                case 89: return 10007;
                case 128: return 932;
                case 129: return 949;
                case 130: return 1361;
                case 134: return 936;
                case 136: return 950;
                case 161: return 1253;
                case 162: return 1254;
                case 163: return 1258;
                case 177: return 1255;
                case 178: return 1256;
                case 179: return 1256;
                case 180: return 1256;
                case 181: return 1255;
                case 186: return 1257;
                case 204: return 1251;
                case 222: return 874;
                case 238: return 1250;
                case 254:
                case 255: return 437;
                default: return 1252;
            }
        }

        /// <summary>
        /// The byte of an \'hh keyword (KeywordBase 'hh).
        /// </summary>
        public static byte GetHexaByteFromRTFEncodedCharKeyWord(SmartKeyword keyword)
        {
            return Convert.ToByte(keyword.KeywordBase.Substring(1, 2), 16);
        }

        /// <summary>
        /// The text of a run of \'hh bytes in the code page, double-byte code pages taking two bytes a
        /// character. Code page 0 (no \ansicpg nor font 0 charset read) is the reader's default, 1252.
        /// </summary>
        public static string GetDoubleByteCharacters(List<byte> bytes, int codepage)
        {
            return Encoding.GetEncoding(codepage == 0 ? 1252 : codepage).GetString(bytes.ToArray());
        }

        /// <summary>
        /// A segment part as RTF: the segment's text from the segment part before it (or the start) up to this
        /// one, with its bold, italic, underline, superscript and subscript and its right-to-left runs as
        /// keywords (all closed, and the group's direction restored, at the end), and the inline tags that
        /// stand in it: the ones the Trados helper exports, through its special output (footnotes) or else
        /// through SetITagForDirectRTFStream. Characters out of the code page go in the Unicode font.
        /// </summary>
        public static string CreateRTFOutput(ExSegment segment, ExSegmentPart segmentPart, int codepage, Group group,
            TradosRTFHelper tradosRTFHelper, int unicodeFont)
        {
            int partIdx = segment.Tags.IndexOf(segmentPart);
            int prevPartIdx = partIdx - 1;
            while (prevPartIdx >= 0 && !(segment.Tags[prevPartIdx] is ExSegmentPart))
                prevPartIdx--;

            StringBuilder sb = new StringBuilder();
            bool bold = false, italic = false, underline = false, superscript = false, subscript = false;
            bool rightToLeft = group.RightToLeftRun;
            int tagIdx = prevPartIdx + 1;
            for (int pos = prevPartIdx >= 0 ? segment.Tags[prevPartIdx].pos : 0; pos <= segmentPart.pos; pos++)
            {
                for (; tagIdx < partIdx && segment.Tags[tagIdx].pos <= pos; tagIdx++)
                {
                    ExITag tag = (ExITag)segment.Tags[tagIdx];
                    if (!tradosRTFHelper.IsITagToBeExported(tag))
                        continue;
                    sb.Append(tradosRTFHelper.ExportSpecialITag(tag, group, codepage, group.UC, unicodeFont)
                        ?? SetITagForDirectRTFStream(tag, codepage, group, tradosRTFHelper, unicodeFont));
                }
                if (pos == segmentPart.pos)
                    break;

                bool b, i, u, sup, sub;
                segment.GetFormattingAtPos(pos, out b, out i, out u, out sup, out sub);
                appendFormatting(sb, b, i, u, sup, sub, ref bold, ref italic, ref underline, ref superscript, ref subscript);
                bool rtl = false;
                if (segment.RightToLeftRuns != null)
                {
                    foreach (ExRightToLeftRun run in segment.RightToLeftRuns)
                        rtl |= run.Start <= pos && pos < run.Start + run.Length;
                }
                if (rtl != rightToLeft)
                {
                    sb.Append(rtl ? @"\rtlch " : @"\ltrch ");
                    rightToLeft = rtl;
                }
                sb.Append(SetCharacterForDirectRTFStream(segment.Text[pos], codepage, group.UC, unicodeFont));
            }
            appendFormatting(sb, false, false, false, false, false, ref bold, ref italic, ref underline, ref superscript, ref subscript);
            if (rightToLeft != group.RightToLeftRun)
                sb.Append(group.RightToLeftRun ? @"\rtlch " : @"\ltrch ");
            return sb.ToString();
        }

        /// <summary>
        /// Writes the keywords that switch the formatting in force to the one asked for.
        /// </summary>
        private static void appendFormatting(StringBuilder sb, bool b, bool i, bool u, bool sup, bool sub,
            ref bool bold, ref bool italic, ref bool underline, ref bool superscript, ref bool subscript)
        {
            if (b != bold)
                sb.Append(b ? @"\b " : @"\b0 ");
            if (i != italic)
                sb.Append(i ? @"\i " : @"\i0 ");
            if (u != underline)
                sb.Append(u ? @"\ul " : @"\ulnone ");
            if (sup != superscript || sub != subscript)
                sb.Append(sup ? @"\super " : sub ? @"\sub " : @"\nosupersub ");
            bold = b;
            italic = i;
            underline = u;
            superscript = sup;
            subscript = sub;
        }

        /// <summary>
        /// An inline tag as RTF: its "val" text (a Trados internal tag, or {MQ} between segment parts) in a group
        /// of the tw4winInternal character style's keywords; empty for a tag without a val.
        /// </summary>
        public static string SetITagForDirectRTFStream(ExITag tag, int codepage, Group group, TradosRTFHelper tradosRTFHelper,
            int unicodeFont)
        {
            foreach (ExAttr attr in tag.Attributes)
            {
                if (attr.Name != "val")
                    continue;
                StringBuilder sb = new StringBuilder("{");
                if (tradosRTFHelper.Styletw4winInternalCode != null)
                {
                    foreach (SmartKeyword kw in tradosRTFHelper.Styletw4winInternalCode)
                        sb.Append(kw.ToString().TrimEnd());
                    sb.Append(' ');
                }
                sb.Append(SetStringForDirectRTFStream(attr.Value, codepage, group.UC, unicodeFont));
                sb.Append('}');
                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// The segment's starting (starting true) or ending whitespace as RTF, without its formatting
        /// indicator characters; empty when there is none.
        /// </summary>
        public static string CreateStartingEndingWhitespaceRTFOutput(ExSegment segment, bool starting, int codepage, int uc,
            int unicodeFont)
        {
            string whitespace = starting ? segment.StartingWS : segment.EndingWS;
            if (whitespace == null)
                return string.Empty;
            return SetStringForDirectRTFStream(ExSegment.GetStringWithoutFormattingChars(whitespace), codepage, uc, unicodeFont);
        }

        /// <summary>
        /// One character of text that is already RTF (hidden text, kept escaped, and raw RTF kept as plain text in
        /// the document model): ASCII as it is, the other characters as SetCharacter writes them.
        /// </summary>
        public static string SetCharacter2(char c, int codepage, int uc)
        {
            return c < 0x80 ? c.ToString() : SetCharacter(c, codepage, uc);
        }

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
            return SetStringForDirectRTFStream(System.Security.SecurityElement.Escape(s), codepage, uc, unicodeFont);
        }
    }
}
