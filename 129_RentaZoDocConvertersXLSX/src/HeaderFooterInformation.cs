/*
 * Translates between a header/footer format string and a tree of translation units. In that string
 * &L, &C and &R open the left, center and right regions, &"name" sets a font and other &-codes
 * stand alone. Importing runs GetRegion for each region, then splits every region along fonts,
 * then along &-codes, then at tabs, giving one element per region. Exporting walks that tree back
 * into text, keeping rawInfo within 255 characters. Only when the full text is longer is it also
 * kept whole in wholeRawInfo, and GetExportableContent hands out both.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.XLSX.TUInformationTypes;

namespace RentaZo.DocConverters.XLSX
{    
    internal class HeaderFooterInformation
    {
        /// <summary>
        /// Issued by the HeaderFooterGuidProvider on import; the export constructor never sets it,
        /// so there it stays Guid.Empty.
        /// </summary>
        private Guid guid;
        private readonly string rawInfo;
        /// <summary>
        /// Untruncated export text, set only when the export text exceeded MaxLength; null
        /// otherwise and on import.
        /// </summary>
        private readonly string wholeRawInfo;
       
        private const int MaxLength = 255;

        private const string TnFont = "hfFont";
        private const string TnBB = "hfBb";
        private const string AnVal = "val";
        private const string TnL = "hfRegionL";
        private const string TnC = "hfRegionC";
        private const string TnR = "hfRegionR";

        internal string Guid
        {
            get
            {
                return guid.ToString();
            }
        }

        internal HeaderFooterInformation(string rawInfo, HeaderFooterGuidProvider headerFooterGuidProvider)
        {
            guid = headerFooterGuidProvider.NewHeaderFooterGuid();
            this.rawInfo = rawInfo;
            wholeRawInfo = null;
        }

        /// <summary>
        /// Each top-level item is cast to TransUnitElement and must be a region element, otherwise
        /// the cast or the ApplicationException stops construction. Regions are written in list
        /// order, not sorted to L, C, R.
        /// </summary>
        internal HeaderFooterInformation(List<ITransUnitObject> exportedList)
        {
            wholeRawInfo = null;
            int length = 0;
            StringBuilder sb = new StringBuilder();
            StringBuilder sbw = new StringBuilder();          
            foreach (TransUnitElement o in exportedList)
            {
                switch (o.Name)
                {
                    case TnC:
                        // The whole-text builder receives every marker and value without checking
                        // the limit.
                        sbw.Append("&C");
                        // A region marker is written only if its two characters still fit; they are
                        // added to length.
                        if (length + 2 <= HeaderFooterInformation.MaxLength)
                        {
                            sb.Append("&C");
                        }
                        break;
                    case TnR:
                        sbw.Append("&R");
                        if (length + 2 <= HeaderFooterInformation.MaxLength)
                        {
                            sb.Append("&R");
                        }
                        break;
                    case TnL:
                        sbw.Append("&L");
                        if (length + 2 <= HeaderFooterInformation.MaxLength)
                        {
                            sb.Append("&L");
                        }
                        break;
                    default:
                        throw new ApplicationException();
                }
                // length counts every character of the full text, including markers, '&' and
                // quotes.
                length += 2;
                // The helper gets the running count, marker included, and returns how many
                // characters its content adds to the full text, truncated or not.
                length += AppendExportableContent(o, sb, sbw, length);
            }
            rawInfo = sb.ToString();
            // Example: content totalling 300 characters leaves rawInfo at no more than 255 and
            // stores all 300 in wholeRawInfo; at exactly 255 wholeRawInfo stays null.
            if (length > HeaderFooterInformation.MaxLength)
            {
                wholeRawInfo = sbw.ToString();
            }                          
        }

        /// <summary>
        /// Walks one unit recursively: text is written directly, hfBb and hfFont become
        /// &amp;-codes, an mq-ch element writes its val as text, and any other element contributes
        /// its children in order. Each child is placed at the position its predecessors reached.
        /// </summary>
        private int AppendExportableContent(ITransUnitObject o, StringBuilder sb, StringBuilder sbw, int sumLength)
        {
            int length = 0;
            if (o is TransUnitText)
            {
                string value = (o as TransUnitText).Value;
                return AppendExportableText(sb, sbw, sumLength + length, value);
            }
            else
            {
                var e = o as TransUnitElement;
                if (e.Name == TnBB || e.Name == TnFont)
                {
                    string value = e.GetAttributeValue("val");
                    length += AppendExportableElement(sb, sbw, e.Name, sumLength + length, value);
                }
                else if (e.Name == "mq-ch")
                {
                    length += AppendExportableText(sb, sbw, sumLength + length, e.GetAttributeValue(AnVal));
                }
                else
                {
                    foreach (ITransUnitObject to in e.Childs)
                    {
                        length += AppendExportableContent(to, sb, sbw, sumLength + length);
                    }
                }
            }
            return length;
        }

        private static int AppendExportableText(StringBuilder sb, StringBuilder sbw, int length, string value)
        {
            // Text is cut rather than dropped. Example: at position 250 a ten-character value adds
            // only its first five characters to sb, the whole value to sbw, and returns 10; once
            // the position is past 255 nothing more reaches sb.
            int sumLength = length + value.Length;
            if (length <= HeaderFooterInformation.MaxLength)
            {
                if (sumLength > HeaderFooterInformation.MaxLength)
                {
                    sb.Append(value.Substring(0, HeaderFooterInformation.MaxLength - length));
                }
                else
                {
                    sb.Append(value);
                }
            }
            sbw.Append(value);

            return value.Length;
        }

        /// <summary>
        /// Building-block codes and font specifications are written. A code that would cross the
        /// limit is dropped whole rather than cut.
        /// </summary>
        private static int AppendExportableElement(StringBuilder sb, StringBuilder sbw, string name, int length, string value)
        {
            // Cost in the full text: a font adds the & and two quotes around its name, a code adds
            // only the &, so font "Arial" costs 8 and code "P" costs 2.
            int written = value.Length + (name == HeaderFooterInformation.TnFont ? 3 : 1);
            int sumLength = length + written;
            if (name == HeaderFooterInformation.TnBB || name == HeaderFooterInformation.TnFont)
            {
                if (length <= HeaderFooterInformation.MaxLength && sumLength <= HeaderFooterInformation.MaxLength)
                {
                    AppendElementValue(sb, name, value);
                }                
                AppendElementValue(sbw, name, value);              
            }
            return written;
        }

        /// <summary>
        /// Writes &amp; followed by the code, or &amp; and the font name in quotes, the same shapes
        /// the import splitting recognises.
        /// </summary>
        private static void AppendElementValue(StringBuilder sb, string name, string value)
        {
            if (name == HeaderFooterInformation.TnBB)
            {
                sb.AppendFormat("&" + value);
            }
            else if (name == HeaderFooterInformation.TnFont)
            {
                sb.AppendFormat("&\"" + value + "\"");
            }
        }

        /// <summary>
        /// Always returns exactly three elements, left, center and right, in that order; a region
        /// absent from the text still gets an element holding one empty text.
        /// </summary>
        internal List<ITransUnitObject> GetImportableContent()
        {
            List<ITransUnitObject> importableContent = new List<ITransUnitObject>();
            string[] regions = SplitToRegions();

            TransUnitElement leftRegion = new TransUnitElement(HeaderFooterInformation.TnL, null, false, null);
            leftRegion.Childs.AddRange(GetImportableContent(regions[0]));

            TransUnitElement centerRegion = new TransUnitElement(HeaderFooterInformation.TnC, null, false, null);
            centerRegion.Childs.AddRange(GetImportableContent(regions[1]));

            TransUnitElement rightRegion = new TransUnitElement(HeaderFooterInformation.TnR, null, false, null);
            rightRegion.Childs.AddRange(GetImportableContent(regions[2]));

            importableContent.Add(leftRegion);
            importableContent.Add(centerRegion);
            importableContent.Add(rightRegion);

            return importableContent;
        }

        private IEnumerable<ITransUnitObject> GetImportableContent(string range)
        {
            
            // Fonts are split out first so that &" is not taken as an empty &-code by the next
            // pass. Both loops run backwards, so the pieces inserted after position i are not
            // split again and the indices below i stay valid.
            List<ITransUnitObject> result = SplitAlongFonts(range); 

            for (int i = result.Count - 1; i >= 0; i--)
            {
                if (result[i] is TransUnitText)
                {                    
                    result.InsertRange(i + 1, SplitAlongBuildingBlocks((result[i] as TransUnitText).Value));                    
                    result.RemoveAt(i);
                }
            }

            for (int i = result.Count - 1; i >= 0; i--)
            {
                if (result[i] is TransUnitText)
                {
                    result.InsertRange(i + 1, SplitAlongSpecialChars((result[i] as TransUnitText).Value));                    
                    result.RemoveAt(i);
                }
            }
            return result;
        }

        /// <summary>
        /// Single characters accepted as an &amp;-code when neither the possibleColor nor the sign
        /// pattern matched.
        /// </summary>
        private static readonly List<char> bbcodes = new List<char>
        {
            'P', 'N', 'S', 'X', 'Y', 'D', 'T', 'G', 'U', 'E', 'Z', 'F', 'A', '+', '-', 'B', 'I', 'O', 'H'
        };

        private IEnumerable<ITransUnitObject> SplitAlongSpecialChars(string text)
        {
            List<ITransUnitObject> result = new List<ITransUnitObject>();
            // Splits only at tab characters. Each tab becomes a special-character element placed
            // before the text that follows it.
            int last = text.LastIndexOf("\t");
            while (last >= 0)
            {
                string content = text.Substring(last + 1);
                result.Insert(0, new TransUnitText(content));

                TransUnitElement e = new TransUnitElement("mq-ch", null, true, null);
                e.AddAttribute(new TransUnitAttribute(AnVal, null, "\t"));                
                result.Insert(0, e);

                text = text.Substring(0, last);
                last = text.LastIndexOf("\t");
            }
            // Example: "a\tb" gives text "a", an mq-ch element with val tab, and text "b"; the
            // result always starts with a text item, empty if the input starts with a tab.
            result.Insert(0, new TransUnitText(text));

            return result;
        }

        /// <summary>
        /// Works from the last &amp; backwards, so each found code splits off the text after it.
        /// Each &amp; is tried in order as six hex digits, then as two hex digits, a sign and two
        /// hex digits, then as one letter from bbcodes, and finally as a run of digits, which may
        /// be empty.
        /// </summary>
        private IEnumerable<ITransUnitObject> SplitAlongBuildingBlocks(string range)
        {
            List<ITransUnitObject> result = new List<ITransUnitObject>();
            int lastAmp = range.LastIndexOf("&");
            while (lastAmp >= 0)
            {
                string code = null;
                // Needs at least six characters after the &; because this test comes first,
                // "&FF0000" is taken as one code even though F alone is also listed in bbcodes.
                if (lastAmp + 6 < range.Length)
                {
                    string possibleColor = range.Substring(lastAmp + 1, 6);
                    bool isColor = true;
                    foreach (char c in possibleColor)
                    {
                        if (!Char.IsDigit(c))
                        {
                            if (Char.ToLower(c) < 'a' || Char.ToLower(c) > 'f')
                            {
                                isColor = false;
                                break;
                            }
                        }
                    }
                    if (isColor)
                    {
                        code = possibleColor;
                    }
                }
                if (code == null && lastAmp + 5 < range.Length)
                {
                    string possibleSubscript = range.Substring(lastAmp + 1, 5);
                    // The pattern is two hex digits, + or -, two hex digits, e.g. "&12+34"; index
                    // 2 is the sign and positions 0 and 3, then 1 and 4, are checked in pairs.
                    bool InistializedWithSignal = (possibleSubscript[2] == '+') || (possibleSubscript[2] == '-');
                    if (InistializedWithSignal)
                    {
                        for (int i = 0; i < 2 && InistializedWithSignal; ++i)
                        {
                            char firstChar = possibleSubscript[i];
                            char secondChar = possibleSubscript[i + 3];
                            if (!Char.IsDigit(firstChar))
                            {
                                if (Char.ToLower(firstChar) < 'a' || Char.ToLower(firstChar) > 'f')
                                {
                                    InistializedWithSignal = false;
                                    break;
                                }
                            }
                            if (!Char.IsDigit(secondChar))
                            {
                                if (Char.ToLower(secondChar) < 'a' || Char.ToLower(secondChar) > 'f')
                                {
                                    InistializedWithSignal = false;
                                    break;
                                }
                            }
                        }
                        if (InistializedWithSignal)
                        {
                            code = possibleSubscript;
                        }
                    }
                }
                if (code == null && range.Length > lastAmp + 1)
                {
                    char possibleBbcode = range[lastAmp + 1];
                    if (bbcodes.Contains(possibleBbcode))
                    {
                        code = possibleBbcode.ToString();                        
                    }
                }
                // Fallback: digits right after & form the code, e.g. "&14abc" gives "14" and text
                // "abc"; with no digits the code is empty and the & alone becomes an element.
                // lastAmp is advanced while scanning and moved back afterwards, so the substring
                // arithmetic below still starts at the &.
                if (code == null)
                {
                    code = "";
                    while (lastAmp + 1 < range.Length && char.IsNumber(range[lastAmp + 1]))
                    {
                        code += range[lastAmp + 1];
                        lastAmp++;
                    }
                    lastAmp -= code.Length;
                }
                string content = range.Substring(lastAmp + 1 + code.Length);
                result.Insert(0, new TransUnitText(content));

                TransUnitElement e = new TransUnitElement(HeaderFooterInformation.TnBB, null, true, null);
                e.AddAttribute(new TransUnitAttribute(HeaderFooterInformation.AnVal, null, code));                
                result.Insert(0, e);

                // Everything from this & onward has been consumed; the next search only sees the
                // text before it.
                range = range.Substring(0, lastAmp);
                lastAmp = range.LastIndexOf("&");
            }
            result.Insert(0, new TransUnitText(range));

            return result;
        }

        /// <summary>
        /// Splits &amp;"name" specs from the right. Example: a&amp;"Arial"b gives text "a", a font
        /// element with val "Arial" and text "b". A &amp;" with no closing quote ends the loop,
        /// leaving it and all text before it as plain text.
        /// </summary>
        private List<ITransUnitObject> SplitAlongFonts(string range)
        {
            List<ITransUnitObject> result = new List<ITransUnitObject>();
            int lastFont = range.LastIndexOf("&\"");
            while (lastFont >= 0)
            {
                int last = range.IndexOf("\"", lastFont + 2);
                if (last < 0)
                {
                    break;
                }
                string fontName = range.Substring(lastFont + 2, last - (lastFont + 2));
                string content = range.Substring(last + 1);
                result.Insert(0, new TransUnitText(content));               

                TransUnitElement e = new TransUnitElement(HeaderFooterInformation.TnFont, null, true, null);
                e.AddAttribute(new TransUnitAttribute(HeaderFooterInformation.AnVal, null, fontName));
                result.Insert(0, e);

                range = range.Substring(0, lastFont);
                lastFont = range.LastIndexOf("&\"");
            }
            result.Insert(0, new TransUnitText(range));

            return result;
        }

        private string[] SplitToRegions()
        {
            string[] result = new string[3];
            result[0] = GetRegion('L');
            result[1] = GetRegion('C');
            result[2] = GetRegion('R');
            return result;
        }

        /// <summary>
        /// Collects the position of every &amp;L, &amp;C and &amp;R in order, ending with
        /// rawInfo.Length as a sentinel, and notes those whose letter equals label. Each noted
        /// marker's text runs to the next collected position, and sections with the same label are
        /// concatenated. Example: "&amp;La&amp;Cb&amp;Lc" gives L = "ac", C = "b", R = "".
        /// </summary>
        private string GetRegion(char label)
        {
            List<int> writePositions = new List<int>();
            List<int> comparedPositions = new List<int>();

            int lastAmp = 0;
            while (lastAmp <= rawInfo.Length)
            {
                int left = rawInfo.IndexOf("&L", lastAmp);
                int center = rawInfo.IndexOf("&C", lastAmp);
                int right = rawInfo.IndexOf("&R", lastAmp);
                int min = rawInfo.Length;
                if (left >= 0)
                {
                    min = Math.Min(min, left);
                }
                if (right >= 0)
                {
                    min = Math.Min(min, right);
                }
                if (center >= 0)
                {
                    min = Math.Min(min, center);
                }
                writePositions.Add(min);
                // Starting the next search one past the marker moves on; when min is the length,
                // lastAmp passes it and the loop ends after adding the sentinel.
                lastAmp = min+1;
                if (min < rawInfo.Length)
                {
                    // min+1 is in range because a found marker has two characters.
                    if (rawInfo[writePositions[writePositions.Count - 1] + 1] == label)
                    {
                        comparedPositions.Add(writePositions[writePositions.Count - 1]);
                    }
                }
            }

            StringBuilder result = new StringBuilder();
            // Text before the first marker belongs to the center region.
            if (label == 'C')
            {
                result.Append(rawInfo.Substring(0, writePositions[0]));
            }
            foreach (int lastPos in comparedPositions)
            {
                int index = writePositions.IndexOf(lastPos) + 1;
                int nextPos = rawInfo.Length;
                if (index < writePositions.Count)
                {
                    nextPos = writePositions[index];
                }
                result.Append(rawInfo.Substring(lastPos+2, nextPos-(lastPos+2)));
            }
            return result.ToString();
        }

        /// <summary>
        /// The out value is null unless the exported text was longer than MaxLength.
        /// </summary>
        internal string GetExportableContent(out string headerFooterWholeText)
        {
            headerFooterWholeText = this.wholeRawInfo;
            return this.rawInfo;
        }
    }
}
