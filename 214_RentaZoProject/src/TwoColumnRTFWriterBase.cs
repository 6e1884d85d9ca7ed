/*
 * Base class for two-column RTF export writers. It holds the RTF table templates, colour-table
 * indexes, font numbers and column widths, and converts characters and strings to RTF text for the
 * document's target language. The constructor fixes the width of each text column from the export
 * options. The character converter picks a font override for Japanese kana and CJK ideographs
 * before falling back to code page 1250.
 */
using System;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.Project
{
    public abstract class TwoColumnRTFWriterBase
    {
        protected enum RTFColors
        {
            None = 0,

            ReadonlyCellBg = 18,

            StatusNonStarted = 19,    // these numbers are indexes in the color table defined in the header
            StatusPreTrans = 21,
            StatusEdited = 20,
            StatusFragment = 22,
            StatusRejected = 23,
            StatusMachineTranslated = 24,
            StatusTranslatorConfirmed = 25,
            StatusReviewer1Confirmed = 26,
            StatusReviewer2Confirmed = 27
        }

        protected const string rtfTableRowHeader = "\\ltrrow\\trowd \\ltrrow\\ts15\\trgaph70\\trleft-108\\trbrdrt\\brdrs\\brdrw10\\brdrcf17 \\trbrdrl\\brdrs\\brdrw10\\brdrcf17 \\trbrdrb\\brdrs\\brdrw10\\brdrcf17 \\trbrdrr\\brdrs\\brdrw10\\brdrcf17 \\trbrdrh\\brdrs\\brdrw10\\brdrcf17 \\trbrdrv\\brdrs\\brdrw10\\brdrcf17 \\trftsWidth3\\trwWidth{0}\\trftsWidthB3\\trftsWidthA3\\trpaddl108\\trpaddr108\\trpaddfl3\\trpaddft3\\trpaddfb3\\trpaddfr3\\tbllkhdrrows\\tbllkhdrcols\\tbllknocolband\\tblind0\\tblindtype3";
        protected const string rtfTableRowStyle = "\\clvertalt\\clbrdrt\\brdrs\\brdrw10\\brdrcf17 \\clbrdrl\\brdrs\\brdrw10\\brdrcf17 \\clbrdrb\\brdrs\\brdrw10\\brdrcf17 \\clbrdrr\\brdrs\\brdrw10\\brdrcf17 {0}\\cltxlrtb\\clftsWidth3\\clwWidth{1}{2} \\cellx{3}";
        protected const string rtfTableCellContentStyle = "\\pard\\plain \\ltrpar{0} \\li0\\ri0\\widctlpar\\intbl\\wrapdefault\\aspalpha\\aspnum\\faauto\\adjustright\\rin0\\lin0\\yts15 \\rtlch\\fcs1 \\ltrch\\fcs0 \\fs20\\cf17\\cgrid";
        /// <summary>
        /// These templates contain {n} placeholders, which makes them composite format strings;
        /// that is why the literal RTF braces in this one are doubled.
        /// </summary>
        protected const string rtfTableCellContent = "{{\\rtlch\\fcs1 \\ltrch\\fcs0{0}{1} {2}\\cell }}";
        protected const string rtfTableRowEnd = "\\row";

        protected const string rtfTagFormatting = "\\cs99\\f0\\fs20\\cf13 "; // this is "font A", "font size M", "blue"

        /// <summary>
        /// The full table width is 15474. The segment ID column is always taken from it, and the
        /// comment and status columns only when exported; the rest is split among the text columns.
        /// </summary>
        protected const int rtfSizeTableFullWidth = 14814 + 660;

        protected const int arialUnicodeMSFont = 97;
        protected const int simSunFont = 99;
        protected const int mingLiUFont = 195;
        protected const int msGothicFont = 96;





        protected const int defaultCodepage = 1250;
        protected const int defaultFont = 0;
        protected const int defaultFontSize = 20;
        protected const int columnWidthSegmmentId = 660;
        protected const int columnWidthComment = 1185;
        protected const int columnWidthStatus = 1630;

        protected int columnWidthText;

        protected readonly string sourceLangCode;
        protected TwoColumnRTFExportOptions options;



        public TwoColumnRTFWriterBase(string sourceLangCode, TwoColumnRTFExportOptions options)
        {
            if (options == null) { throw new ArgumentNullException(); }

            this.sourceLangCode = sourceLangCode;
            this.options = options;

            // With comment and status both exported, 15474 - 660 - 1185 - 1630 = 11999. Integer
            // division then gives 5999 per column for two columns, or 3999 for three.
            this.columnWidthText = rtfSizeTableFullWidth - columnWidthSegmmentId - (options.ExportComment ? columnWidthComment : 0) - (options.ExportSegStatus ? columnWidthStatus : 0);

            if (options.ExportTwoTargetColumn)
                this.columnWidthText /= 3;
            else
                this.columnWidthText /= 2;
        }

 
        /// <summary>
        /// Hiragana and Katakana (U+3040 to U+30FF) always get the msGothicFont override as a
        /// Unicode escape. Ideographs get a font by target language: traditional Chinese first,
        /// then any Chinese, then a code starting with jpn. For other languages ideographs fall
        /// through. From U+4E00 up, a character is written in code page 1250 when that encoding has
        /// it, otherwise as a Unicode escape in arialUnicodeMSFont. All lower characters go
        /// straight to the code page 1250 writer.
        /// </summary>
        protected String setCharacterForDirectRTFStream(char c, string docTargetLang)
        {
            int value = c;
                 if ((value >= 0x3040 && value <= 0x309F) || (value >= 0x30A0 && value <= 0x30FF))
            {
                return @"{\f" + msGothicFont + RentaZo.DocConverters.MSWord.RTFDocumentHelper.GetCharacterValueUnicode(value) + "}";

            }
            else if (CharType.IsIdeograph(c))
            {
                if (this.isLangChineseTraditional(docTargetLang))
                {
                    return @"{\f" + mingLiUFont + RentaZo.DocConverters.MSWord.RTFDocumentHelper.GetCharacterValueUnicode(value) + "}";
                }
                else if (isLangAnyChinese(docTargetLang))
                {
                    return @"{\f" + simSunFont + RentaZo.DocConverters.MSWord.RTFDocumentHelper.GetCharacterValueUnicode(value) + "}";
                }
                else if (docTargetLang.ToLower().StartsWith("jpn"))
                {
                    return @"{\f" + msGothicFont + RentaZo.DocConverters.MSWord.RTFDocumentHelper.GetCharacterValueUnicode(value) + "}";
                }
            }

            if (value >= 0x4e00)
            {
                CodePageDetector cpe = CodePageDetector.GetDetector(defaultCodepage);

                if (cpe.isThisCharPartOfTheEncoding(c))
                {
                    return RentaZo.DocConverters.MSWord.RTFDocumentHelper.SetCharacter(c, defaultCodepage);
                }
                else
                {
                    return @"{\f" + arialUnicodeMSFont + RentaZo.DocConverters.MSWord.RTFDocumentHelper.GetCharacterValueUnicode(value) + "}";
                }
            }


            return RentaZo.DocConverters.MSWord.RTFDocumentHelper.SetCharacter(c, defaultCodepage);
        }
        protected bool isLangChineseTraditional(String docTargetLang)
        {
            // The code is rebuilt from a lower-cased first three characters and an upper-cased
            // rest, so ZHO-tw becomes zho-TW. A code shorter than three characters makes Substring
            // throw ArgumentOutOfRangeException, and the same holds in isLangAnyChinese.
            string _tlangTestString = docTargetLang.Substring(0, 3).ToLower() + docTargetLang.Substring(3).ToUpper();
            return RentaZo.Languages.LanguageData.IsChineseTraditional(_tlangTestString);
        }
        protected static bool isLangAnyChinese(String docTargetLang)
        {
            string _tlangTestString = docTargetLang.Substring(0, 3).ToLower() + docTargetLang.Substring(3).ToUpper();
            return RentaZo.Languages.LanguageData.IsChinese(_tlangTestString);
        }

        /// <summary>
        /// Applies the character converter to each character in turn, without the entity escaping
        /// done by setStringEscapedForDirectRTFStream.
        /// </summary>
        protected String setStringForDirectRTFStream(String s, string docTargetLang)
        {
            Bridarix.Utils.BridarixStringBuilder _sbt = new Bridarix.Utils.BridarixStringBuilder();

            foreach (char c in s)
            {


                _sbt.Append(setCharacterForDirectRTFStream(c, docTargetLang));

            }
            return _sbt.ToString();
        }

        /// <summary>
        /// The five XML special characters are replaced by entity references that are appended
        /// unchanged. Every other character goes through setCharacterForDirectRTFStream.
        /// </summary>
        protected String setStringEscapedForDirectRTFStream(String s, string docTargetLang)
        {
            Bridarix.Utils.BridarixStringBuilder _sbt = new Bridarix.Utils.BridarixStringBuilder();

            foreach (char c in s)
            {
                switch (c)
                {
                    case '&':
                        {
                            _sbt.Append("&amp;");
                            break;
                        }
                    case '\'':
                        {
                            _sbt.Append("&apos;");
                            break;
                        }
                    case '"':
                        {
                            _sbt.Append("&quot;");
                            break;
                        }
                    case '>':
                        {
                            _sbt.Append("&gt;");
                            break;
                        }
                    case '<':
                        {
                            _sbt.Append("&lt;");
                            break;
                        }
                    default:
                        {
                            _sbt.Append(setCharacterForDirectRTFStream(c, docTargetLang));
                            break;
                        }
                }
            }
            return _sbt.ToString();
        }
    }
}
