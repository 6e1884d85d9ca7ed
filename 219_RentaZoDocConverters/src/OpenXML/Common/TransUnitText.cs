/*
 * Holds a run of plain text inside a trans-unit and implements the object operations for a leaf:
 * exploding, flattening, lifting and cleaning all yield the text itself or a copy, and the
 * namespace and language operations do nothing. Output differs by path: the converted form writes
 * the raw value, the reverted form wraps it in an a:t element unless the parent name already
 * contains ":t", and the debug form strips characters that XML 1.0 forbids. Further methods split
 * the text around private-use symbols, non-breaking hyphens and leading or trailing whitespace,
 * and convert between _xHHHH_ escapes and characters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.OpenXML.Common.Legacy
    {
    public class TransUnitText : ITransUnitObject
        {

        string value;

        public string Value
            {
            get { return value; }
            }

        /// <summary>
        /// Matches an underscore-x escape with exactly four hex digits, such as "_x000D_".
        /// </summary>
        static Regex unescapePattern = new Regex("_[xX][0-9A-Fa-f]{4}_");
        /// <summary>
        /// Matches a doubled carriage return before a line feed, the sequence that
        /// EscapeUSEscapedChars rewrites.
        /// </summary>
        static Regex escapePattern = new Regex("\\r\\r\\n");

        public TransUnitText(string value)
            {
            this.value = value;
            }

        public void SaveConvertedForm(XmlTextWriter rentazo_trans, string[] ConvertedTagNames)
            {
            rentazo_trans.WriteString(value);
            }

        public void SaveRevertedForm(XmlTextWriter dest, string parentname)
            {
            // The check is a substring test, so any parent name containing ":t", such as "a:t" or
            // "w:t", suppresses the wrapper, while a null parent always gets it.
            if (parentname == null || (!parentname.Contains(":t")))
                dest.WriteStartElement("a:t");
            dest.WriteString(value);
            if (parentname == null || (!parentname.Contains(":t")))
                dest.WriteEndElement();
            }

        public List<ITransUnitObject> GetImplodedTagForm(List<ITransUnitObject> list, out List<int> warningIDs)
            {
            // Text has nothing to implode, so the incoming list comes back as it is and no
            // warnings are reported.
            warningIDs = null;
            return list;
            }

        public void AddLanguage(string langcode)
            {
            }

        public List<ITransUnitObject> RemoveAndLiftTags(List<string> tagNamesToLiftAndRemove, List<string> tagNamesToLiftAndPreserve, List<string> processStoppingTags)
            {
            return new List<ITransUnitObject>() { this };
            }


        public void InsertEndRangeIndicators(List<string> rangeParents, List<string> rangetags, List<string> processStoppingTags)
            {

            }

        public override string ToString()
            {
            // The ampersand is replaced first so the later entities are not escaped a second time;
            // quotes are not touched.
            string s = value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
            return s;
            }


        public void RestoreNamespaceSeparator()
            {
            /* Do nothing: TransUnitText cannot have namespace separator */
            }

        public void RemoveNamespaceSeparator()
            {
            /* Do nothing: TransUnitText cannot have namespace separator */
            }

        public List<ITransUnitObject> FlattenStructure(List<string> noFlatTagnames)
            {
            return (new List<ITransUnitObject>() { this });
            }

        #region ITransUnitObject Members


        public string GetXmlValue()
            {
            string s = value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
            return s;
            }

        #endregion

        #region ITransUnitObject Members


        public string GetXmlValue(bool changeNamespaceSeparator)
            {
            return GetXmlValue();
            }

        #endregion

        #region ITransUnitObject Members


        public void LooseNamespace()
            {

            }

        #endregion

        #region ITransUnitObject Members


        public string GetMergedSimpleText()
            {
            return value;
            }

        #endregion

        #region ITransUnitObject Members


        public void WriteSimpleXmlForm(XmlTextWriter dest)
            {
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
                {
                // Drops characters outside the XML 1.0 character range: controls below tab,
                // vertical tab and form feed, the rest of 0x0E to 0x1F, and U+FFFE and U+FFFF.
                // Tab, line feed and carriage return are kept, and the stored value is not
                // changed.
                if (c < 9) continue;
                if ((c == 0xB) || (c == 0xC)) continue;
                if ((c > 0xD) && (c < 0x20)) continue;
                if ((c == 0xFFFE) || (c == 0xFFFF)) continue;
                sb.Append(c);
                }
            dest.WriteString(sb.ToString());
            }

        #endregion

        #region ITransUnitObject Members


        public void WriteSimpleXmlForm(XmlTextWriter xml, bool changeNamespaceSeparator)
            {
            WriteSimpleXmlForm(xml);
            }

        #endregion

        #region ITransUnitObject Members


        /// <summary>
        /// No information is removed; the cleaned form is simply a copy of the text.
        /// </summary>
        public ITransUnitObject GetCleanedForm()
            {
            return Clone();
            }

        #endregion

        #region ITransUnitObject Members

        public ITransUnitObject Clone()
            {
            TransUnitText t = new TransUnitText(value);
            return t;
            }

        #endregion

        #region ITransUnitObject Members


        public List<ITransUnitObject> GetExplodedTagForm()
            {
            return new List<ITransUnitObject>() { this };
            }

        #endregion

        #region ITransUnitObject Members

        public bool ContainsText
            {
            get { return !String.IsNullOrEmpty(value); }
            }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Returns 0 only for another text with the same value and 1 otherwise, so it tests
        /// equality rather than giving an order.
        /// </summary>
        public int CompareTo(object obj)
            {
            if (!(obj is TransUnitText)) return 1;
            if (value != (obj as TransUnitText).value) return 1;
            return 0;
            }

        #endregion

        /// <summary>
        /// Searches all 4-hex-code in the symbol font range (U+F000-U+F8FF)
        /// and replace it with the appropriate TransUnitElement on the resulting array.
        /// </summary>
        /// <returns> List of TransUnitElements exploded from the TransUnitText by the 4-hex-code
        /// searching.</returns>
        public List<ITransUnitObject> SplitBySymbol(bool addConversionIndicator)
            {
            List<ITransUnitObject> finalList = new List<ITransUnitObject>();
            TransUnitText partText = new TransUnitText("");

            foreach (char c in this.value)
                {
                if (c >= 0xf000 && c <= 0xf8ff) // U+F000–U+F8FF (inclusive)
                    {
                    /// Split the words by the private use symbol and
                    /// add to the resulting array.
                    if ((partText.value).Length > 0)
                        {
                        finalList.Add(partText);
                        partText = new TransUnitText("");
                        }
                    /// Turn it into attrib tag.
                    TransUnitElement transSymbol = new TransUnitElement("sym", null, true, false, true, null);
                    TransUnitAttribute transSymbolAttribute = new TransUnitAttribute("char", null, Convert.ToString(c, 16));
                    transSymbol.AddAttribute(transSymbolAttribute);
                    if (addConversionIndicator)
                        {
                        TransUnitAttribute conversionSymbolAttribute = new TransUnitAttribute("mqc", null, "true");
                        transSymbol.AddAttribute(conversionSymbolAttribute);
                        }
                    finalList.Add(transSymbol);
                    }
                else
                    {
                    /// Not a symbol in the [F000-F8FF] range. Store it to be added first.
                    partText.value += c;
                    }
                }
            // Flushes the text that follows the last symbol.
            if ((partText.value).Length > 0)
                {
                finalList.Add(partText);
                }
            // An empty value still produces one empty text, so callers always get at least one
            // item.
            if (finalList.Count == 0)
                {
                finalList.Add(new TransUnitText(""));
                }

            return finalList;
            }

        public bool IsImportableContent
            {
            get { return (value.Length > 0); }
            }

        /// <summary>
        /// Appends a transunit element to the transunit with its tags.
        /// </summary>
        /// <param name="transUnitText">Appendable transunit element. 
        /// Identified by its 'id' value.</param>
        public void Append(TransUnitText transUnitText)
            {
            // Only this object's value grows; the argument is left unchanged.
            value += transUnitText.value;
            }
        public List<ITransUnitObject> SplitByNoBreakHyphen()
            {
            const char hyphenCharacter = '‑';
            List<ITransUnitObject> newUnitContent = new List<ITransUnitObject>();
            // firstDiff is the index of the previous hyphen, starting at -1, and each pass emits
            // the text between it and the next hyphen followed by a hyphen element. For "a‑b‑"
            // this gives "a", hyphen, "b", hyphen, and the tail step below adds a final empty
            // text, five items in total.
            for (int firstDiff = -1, nonBreakHyphenIndex = value.IndexOf(hyphenCharacter, firstDiff + 1);
                nonBreakHyphenIndex >= 0;
                firstDiff = nonBreakHyphenIndex, nonBreakHyphenIndex = value.IndexOf(hyphenCharacter, firstDiff + 1))
            {
                string value1 = value.Substring(firstDiff + 1, nonBreakHyphenIndex - (firstDiff + 1));
                newUnitContent.Add(new TransUnitText(value1));
                newUnitContent.Add(new TransUnitElement("w:noBreakHyphen", null, true, false, true, null));
            }
            // With no hyphen, LastIndexOf returns -1, so the whole value becomes the only item.
            string value2 = value.Substring(value.LastIndexOf('‑') + 1);
            newUnitContent.Add(new TransUnitText(value2));
            return newUnitContent;
            }

        public void UnescapeUSEscapedChars()
            {
            StringBuilder sb = new StringBuilder();
            // Each pass copies the text before the first match plus the decoded character, then
            // drops that prefix from value, so a decoded character is never matched again;
            // "a_x0041_b" becomes "aAb".
            while (unescapePattern.IsMatch(value))
                {
                Match m = unescapePattern.Match(value);
                sb.Append(value.Substring(0, m.Index));
                // Characters 2 to 5 of the match are the four hex digits after "_x".
                sb.Append((char)Int32.Parse(m.Value.Substring(2, 4), NumberStyles.HexNumber));
                value = value.Remove(0, m.Index + m.Length);
                }
            sb.Append(value);
            this.value = sb.ToString();
            }

        public void EscapeUSEscapedChars()
            {
            StringBuilder sb = new StringBuilder();
            // Only the first of the two carriage returns is turned into "_x000D_" and the
            // remaining "\r\n" is kept, so "x\r\r\ny" becomes "x_x000D_\r\ny".
            while (escapePattern.IsMatch(value))
                {
                Match m = escapePattern.Match(value);
                sb.Append(value.Substring(0, m.Index));
                sb.Append("_x000D_");
                sb.Append(m.Value.Substring(1));
                value = value.Remove(0, m.Index + m.Length);
                }
            sb.Append(value);
            this.value = sb.ToString();
            }

        public TransUnitText SeparateStartingWs(out TransUnitText t)
            {
            System.Text.StringBuilder whitespace = new System.Text.StringBuilder();
            // Which characters count as whitespace is decided by CharType.IsWhiteSpace.
            for (int p = 0; p < value.Length && CharType.IsWhiteSpace(value[p]); ++p)
                {
                whitespace.Append(value[p]);
                }
            // The out parameter always gets the rest of the text, even when there is no
            // whitespace: for "  ab" t is "ab" and "  " is returned, while for "ab" t is "ab" and
            // null is returned.
            t = new TransUnitText(value.Substring(whitespace.Length));
            if (whitespace.Length == 0) return null;
            return new TransUnitText(whitespace.ToString());

            }
        public TransUnitText SeparateEndingWs(out TransUnitText t)
            {
            System.Text.StringBuilder whitespace = new System.Text.StringBuilder();
            for (int p = value.Length - 1; p >= 0 && CharType.IsWhiteSpace(value[p]); --p)
                {
                // Inserting at position 0 while walking backwards keeps the whitespace in its
                // original order.
                whitespace.Insert(0, value[p]);
                }
            // For "ab " t becomes "ab" and " " is returned; an all-whitespace value leaves t empty
            // and returns the whole value.
            t = new TransUnitText(value.Substring(0, value.Length - whitespace.Length));
            if (whitespace.Length == 0) return null;
            return new TransUnitText(whitespace.ToString());

            }
        }
    }
