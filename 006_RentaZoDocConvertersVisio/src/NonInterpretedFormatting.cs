/*
 * Holds one set of character formatting values as read-only fields and moves it to and from a
 * FormatDefinition XML element, one attribute per field. The value constructor builds it from
 * code, and the XmlTextReader constructor reads it back. The reader constructor throws an
 * exception for a wrong element, an unknown enum name or a flag text it does not accept.
 * WriteToXml writes every field in the text forms that the reader constructor parses. Equals
 * compares two sets field by field and treats a null flag as different from both true and false.
 */
using System;
using System.Globalization;
using System.Xml;

namespace RentaZo.DocConverters.Visio
{
    /// <summary>
    /// This is basically the Def file, see FormatDefinition.cs,
    /// most of the fields have a one to one correspoence to the 
    /// attributes in the XML. the XML serialization and deserialiazation
    /// is handled here also.
    /// </summary>
    public class NonInterpretedFormatting
    {
        /// <summary>
        /// Undefined uses int.MinValue so it cannot collide with the numbered values. A field of
        /// this type that is never assigned still holds 0, which is LocalizeOnlyArialSymbol, not
        /// Undefined.
        /// </summary>
        public enum LocalizeFont
        {
            Undefined = int.MinValue,
            LocalizeOnlyArialSymbol = 0,
            AlwaysLocalize = 1,
            NeverLocalize = 2
        }
        /// <summary>
        /// As with LocalizeFont, Undefined sits at int.MinValue, while a field that is never
        /// assigned holds 0, which is NormalCase.
        /// </summary>
        public enum CaseValues
        {
            Undefined = int.MinValue,
            NormalCase = 0,
            AllCapitalLetters = 1,
            InitialCapitalLettersOnly = 2
        }

        /// <summary>
        /// Sizes, scales, spacing and transparency are doubles. WriteToXml writes them with the
        /// round-trip R format in the invariant culture, so the reader constructor gets the same
        /// double back.
        /// </summary>
        public readonly double ComplexScriptSize;
        public readonly NonInterpretedFormatting.LocalizeFont LocalizeFontVal;
        /// <summary>
        /// Font-type fields are plain integers, written and read with the current culture, unlike
        /// the doubles.
        /// </summary>
        public readonly int AsianFont;
        public readonly double ColorTrans;
        public readonly double Letterspace;
        /// <summary>
        /// Nullable flags have three states. Null means no value was given; it is written as an
        /// empty attribute and read back as null.
        /// </summary>
        public readonly bool? UseVertical;
        public readonly bool? RTLText;
        public readonly bool? DoubleStrikethrough;
        public readonly bool? Strikethru;
        /// <summary>
        /// Perpendicular, Locale and Color keep the raw attribute text, with no parsing or
        /// checking.
        /// </summary>
        public readonly string Perpendicular;
        public readonly bool? Highlight;
        public readonly int ComplexScriptFont;
        public readonly bool? Overline;
        public readonly double Size;
        public readonly string Locale;
        public readonly double FontScale;
        public readonly CaseValues Case;
        public readonly string Color;
        public readonly int Font;
        public readonly bool? Del;
        public readonly bool? DblUnderline;
        public readonly int LangID;
        /// <summary>
        /// NormalPosition and SmallCaps are plain bools with no unset state. When read from XML,
        /// any text other than exactly True makes them false.
        /// </summary>
        public readonly bool NormalPosition;
        public readonly bool SmallCaps;

        /// <summary>
        /// Copies each argument into the field of the same name, with cAse going to Case. No value
        /// is checked or converted.
        /// </summary>
        public NonInterpretedFormatting(double complexScriptSize, LocalizeFont localizeFontVal, int asianFont, double colorTrans, double letterspace, bool? useVertical, bool? rTLText, bool? doubleStrikethrough, bool? strikethru, string perpendicular, bool? highlight, int complexScriptFont, bool? overline, double size, string locale, double fontScale, CaseValues cAse, string color, int font, bool? del, bool? dblUnderline, int langID, bool normalPosition, bool smallCaps)
        {
            this.ComplexScriptSize = complexScriptSize;
            this.LocalizeFontVal = localizeFontVal;
            this.AsianFont = asianFont;
            this.ColorTrans = colorTrans;
            this.Letterspace = letterspace;
            this.UseVertical = useVertical;
            this.RTLText = rTLText;
            this.DoubleStrikethrough = doubleStrikethrough;
            this.Strikethru = strikethru;
            this.Perpendicular = perpendicular;
            this.Highlight = highlight;
            this.ComplexScriptFont = complexScriptFont;
            this.Overline = overline;
            this.Size = size;
            this.Locale = locale;
            this.FontScale = fontScale;
            this.Case = cAse;
            this.Color = color;
            this.Font = font;
            this.Del = del;
            this.DblUnderline = dblUnderline;
            this.LangID = langID;
            this.NormalPosition = normalPosition;
            this.SmallCaps = smallCaps;
        }

        /// <summary>
        /// Reads a FormatDefinition start element; IsStartElement first skips leading whitespace or
        /// comments. Each field whose attribute is present is filled, and attributes are found by
        /// name, so their order in the XML does not matter. A missing attribute leaves its field at
        /// the type default: 0, null, false, or the 0 member of an enum. The reader is left on the
        /// last attribute found, not on the element.
        /// </summary>
        public NonInterpretedFormatting(XmlTextReader reader)
        {
            if (reader.IsStartElement("FormatDefinition"))
            {
                if (reader.MoveToAttribute("ComplexScriptSize"))
                {
                    // Parsed in the invariant culture to match the R format used by WriteToXml, so
                    // 12.5 reads as 12.5 whatever the machine's decimal separator is.
                    this.ComplexScriptSize = Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
                }
                if (reader.MoveToAttribute("LocalizeFontVal"))
                {
                    // Names are matched ignoring case, so AlwaysLocalize and alwayslocalize both
                    // work. Enum.TryParse also accepts a numeric string, and text that fits
                    // neither form throws.
                    if (Enum.TryParse(reader.Value, true, out LocalizeFont localizeFontVal))
                    {
                        this.LocalizeFontVal = localizeFontVal;
                    }
                    else
                    {
                        throw new Exception("Resource data file is corrupt or does not match filter.");
                    }
                }
                if (reader.MoveToAttribute("AsianFont"))
                {
                    // Convert.ToInt32 throws a FormatException or OverflowException on text that
                    // is not an integer in range. This differs from the corrupt-file exception
                    // used for enums and flags.
                    this.AsianFont = Convert.ToInt32(reader.Value);
                }
                if (reader.MoveToAttribute("ColorTrans"))
                {
                    this.ColorTrans = Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
                }
                if (reader.MoveToAttribute("Letterspace"))
                {
                    this.Letterspace = Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
                }
                if (reader.MoveToAttribute("UseVertical"))
                {
                    // An empty value becomes null; TryParseNullableBool decides which texts are
                    // accepted.
                    this.UseVertical = TryParseNullableBool(reader.Value);
                }
                if (reader.MoveToAttribute("RTLText"))
                {
                    this.RTLText = TryParseNullableBool(reader.Value);
                }
                if (reader.MoveToAttribute("DoubleStrikethrough"))
                {
                    this.DoubleStrikethrough = TryParseNullableBool(reader.Value);
                }
                if (reader.MoveToAttribute("Strikethru"))
                {
                    this.Strikethru = TryParseNullableBool(reader.Value);
                }
                if (reader.MoveToAttribute("Perpendicular"))
                {
                    // Stored as given, so an empty attribute stays an empty string rather than
                    // becoming null.
                    this.Perpendicular = reader.Value;
                }
                if (reader.MoveToAttribute("Highlight"))
                {
                    this.Highlight = TryParseNullableBool(reader.Value);
                }
                if (reader.MoveToAttribute("ComplexScriptFont"))
                {
                    this.ComplexScriptFont = Convert.ToInt32(reader.Value);
                }
                if (reader.MoveToAttribute("Overline"))
                {
                    this.Overline = TryParseNullableBool(reader.Value);
                }
                if (reader.MoveToAttribute("Size"))
                {
                    this.Size = Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
                }
                if (reader.MoveToAttribute("Locale"))
                {
                    this.Locale = reader.Value;
                }
                if (reader.MoveToAttribute("FontScale"))
                {
                    this.FontScale = Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
                }
                if (reader.MoveToAttribute("Case"))
                {
                    // Parsed like LocalizeFontVal: names are matched ignoring case, and an unknown
                    // name throws.
                    if (Enum.TryParse(reader.Value, true, out CaseValues cAse))
                    {
                        this.Case = cAse;
                    }
                    else
                    {
                        throw new Exception("Resource data file is corrupt or does not match filter.");
                    }
                }
                if (reader.MoveToAttribute("Color"))
                {
                    this.Color = reader.Value;
                }
                if (reader.MoveToAttribute("Font"))
                {
                    this.Font = Convert.ToInt32(reader.Value);
                }
                if (reader.MoveToAttribute("Del"))
                {
                    this.Del = TryParseNullableBool(reader.Value);
                }
                if (reader.MoveToAttribute("DblUnderline"))
                {
                    this.DblUnderline = TryParseNullableBool(reader.Value);
                }
                if (reader.MoveToAttribute("LangID"))
                {
                    this.LangID = Convert.ToInt32(reader.Value);
                }
                if (reader.MoveToAttribute("NormalPosition"))
                {
                    // Only the exact, case-sensitive text True sets the flag. False, true or an
                    // empty value all give false, and nothing is thrown.
                    this.NormalPosition = reader.Value == "True";
                }
                if (reader.MoveToAttribute("SmallCaps"))
                {
                    this.SmallCaps = reader.Value == "True";
                }
            }
            else
            {
                // Any element other than FormatDefinition stops the read before any field is set.
                throw new Exception("Resource data file is corrupt or does not match filter.");
            }
        }

        /// <summary>
        /// Accepts exactly the three texts that bool?.ToString produces: an empty string for null,
        /// True and False. The check is case-sensitive, so true or FALSE throw the same
        /// corrupt-file exception as a wrong element.
        /// </summary>
        private bool? TryParseNullableBool(string value)
        {
            if (value == "")
            {
                return null;
            }
            else if (value == "True")
            {
                return true;
            }
            else if (value == "False")
            {
                return false;
            }
            else
            {
                throw new Exception("Resource data file is corrupt or does not match filter.");
            }
        }

        /// <summary>
        /// Checks every field in turn and returns false at the first difference. Doubles use exact
        /// equality, so 1.0 and 1.00000001 differ. This is an overload taking this type, not an
        /// override of object.Equals, so default comparers and collections do not call it.
        /// </summary>
        public bool Equals(NonInterpretedFormatting format1)
        {
            if (this.ComplexScriptSize != format1.ComplexScriptSize)
            {
                return false;
            }
            if (this.LocalizeFontVal != format1.LocalizeFontVal)
            {
                return false;
            }
            if (this.AsianFont != format1.AsianFont)
            {
                return false;
            }
            if (this.ColorTrans != format1.ColorTrans)
            {
                return false;
            }
            if (this.Letterspace != format1.Letterspace)
            {
                return false;
            }
            bool? useVertical = this.UseVertical;
            bool? useVertical2 = format1.UseVertical;
            // A nullable pair matches only when HasValue and the value both agree, so null equals
            // only null and differs from false. The two locals are reused for each later flag with
            // their roles swapped, which does not change the result.
            if (!(useVertical.GetValueOrDefault() == useVertical2.GetValueOrDefault() && useVertical.HasValue == useVertical2.HasValue))
            {
                return false;
            }
            useVertical2 = this.RTLText;
            useVertical = format1.RTLText;
            if (!(useVertical2.GetValueOrDefault() == useVertical.GetValueOrDefault() && useVertical2.HasValue == useVertical.HasValue))
            {
                return false;
            }
            useVertical = this.DoubleStrikethrough;
            useVertical2 = format1.DoubleStrikethrough;
            if (!(useVertical.GetValueOrDefault() == useVertical2.GetValueOrDefault() && useVertical.HasValue == useVertical2.HasValue))
            {
                return false;
            }
            useVertical2 = this.Strikethru;
            useVertical = format1.Strikethru;
            if (!(useVertical2.GetValueOrDefault() == useVertical.GetValueOrDefault() && useVertical2.HasValue == useVertical.HasValue))
            {
                return false;
            }
            // String inequality is ordinal and case-sensitive. Two nulls count as equal, but null
            // and empty differ.
            if (this.Perpendicular != format1.Perpendicular)
            {
                return false;
            }
            useVertical = this.Highlight;
            useVertical2 = format1.Highlight;
            if (!(useVertical.GetValueOrDefault() == useVertical2.GetValueOrDefault() && useVertical.HasValue == useVertical2.HasValue))
            {
                return false;
            }
            if (this.ComplexScriptFont != format1.ComplexScriptFont)
            {
                return false;
            }
            useVertical2 = this.Overline;
            useVertical = format1.Overline;
            if (!(useVertical2.GetValueOrDefault() == useVertical.GetValueOrDefault() && useVertical2.HasValue == useVertical.HasValue))
            {
                return false;
            }
            if (this.Size != format1.Size)
            {
                return false;
            }
            if (this.Locale != format1.Locale)
            {
                return false;
            }
            if (this.FontScale != format1.FontScale)
            {
                return false;
            }
            if (this.Case != format1.Case)
            {
                return false;
            }
            if (this.Color != format1.Color)
            {
                return false;
            }
            if (this.Font != format1.Font)
            {
                return false;
            }
            useVertical = this.Del;
            useVertical2 = format1.Del;
            if (!(useVertical.GetValueOrDefault() == useVertical2.GetValueOrDefault() && useVertical.HasValue == useVertical2.HasValue))
            {
                return false;
            }
            useVertical2 = this.DblUnderline;
            useVertical = format1.DblUnderline;
            if (!(useVertical2.GetValueOrDefault() == useVertical.GetValueOrDefault() && useVertical2.HasValue == useVertical.HasValue))
            {
                return false;
            }
            if (this.LangID != format1.LangID)
            {
                return false;
            }
            if (this.NormalPosition != format1.NormalPosition)
            {
                return false;
            }
            if (this.SmallCaps != format1.SmallCaps)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one FormatDefinition element with every field as an attribute, so the reader
        /// constructor finds all of them. Doubles use R with the invariant culture and enums are
        /// written by name, so Undefined appears as the text Undefined. A null flag becomes an
        /// empty attribute.
        /// </summary>
        public void WriteToXml(XmlWriter writer)
        {
            writer.WriteStartElement("FormatDefinition");
            writer.WriteAttributeString("ComplexScriptSize", this.ComplexScriptSize.ToString("R", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("LocalizeFontVal", this.LocalizeFontVal.ToString());
            writer.WriteAttributeString("AsianFont", this.AsianFont.ToString());
            writer.WriteAttributeString("ColorTrans", this.ColorTrans.ToString("R", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Letterspace", this.Letterspace.ToString("R", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("UseVertical", this.UseVertical.ToString());
            writer.WriteAttributeString("RTLText", this.RTLText.ToString());
            writer.WriteAttributeString("DoubleStrikethrough", this.DoubleStrikethrough.ToString());
            writer.WriteAttributeString("Strikethru", this.Strikethru.ToString());
            writer.WriteAttributeString("Perpendicular", this.Perpendicular);
            writer.WriteAttributeString("Highlight", this.Highlight.ToString());
            writer.WriteAttributeString("ComplexScriptFont", this.ComplexScriptFont.ToString());
            writer.WriteAttributeString("Overline", this.Overline.ToString());
            writer.WriteAttributeString("Size", this.Size.ToString("R", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Locale", this.Locale);
            writer.WriteAttributeString("FontScale", this.FontScale.ToString("R", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Case", this.Case.ToString());
            writer.WriteAttributeString("Color", this.Color);
            writer.WriteAttributeString("Font", this.Font.ToString());
            writer.WriteAttributeString("Del", this.Del.ToString());
            writer.WriteAttributeString("DblUnderline", this.DblUnderline.ToString());
            writer.WriteAttributeString("LangID", this.LangID.ToString());
            // Plain bools write True or False, and the reader counts only True as set.
            writer.WriteAttributeString("NormalPosition", this.NormalPosition.ToString());
            writer.WriteAttributeString("SmallCaps", this.SmallCaps.ToString());
            writer.WriteEndElement();
        }
    }
}
