/*
 * A format definition pairs a FontFormat with a dictionary of other key/value settings.
 * ReadSDLXliffFormatCatalog builds the definitions from "fmt-def" XML, optionally filling a mirror
 * catalog from serialized text to id. WriteFormatDefinition writes them back, and
 * BuildOpenTagValue turns them into a "cf" open tag whose attribute names and values depend on the
 * original file extension. RemoveInterpretedFormattings strips the same per-extension format
 * attributes from an existing open tag. Equals tolerates some colour and quoted-value differences
 * in the other settings.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
    public class SDLXLIFFFormatDefinition
    {
        private FontFormat fontFormat;

        private Dictionary<string, string> otherValues;

        /// <summary>
        /// Works on a clone of the argument, so the caller's format is unchanged while this
        /// definition's set flags are overlaid onto the copy.
        /// </summary>
        public FontFormat GetNewFontFormat(FontFormat format)
        {
            return fontFormat.GetNewFontFormat(format.Clone());
        }

        public Dictionary<string, string> OtherValues => otherValues;

        public bool HasOtherValues => otherValues.Count > 0;

        private SDLXLIFFFormatDefinition()
        {
            fontFormat = new FontFormat();
            otherValues = new Dictionary<string, string>();
        }

        public SDLXLIFFFormatDefinition(FontFormat fontFormat, Extension origFileExt, FontFormat baseFontFormat)
        {
            // Only the flags that differ from the base format are stored.
            this.fontFormat = fontFormat.RemoveBaseFormats(baseFontFormat);
            otherValues = new Dictionary<string, string>();
            // The PPT offset is decided from the full format passed in, not from the stripped
            // copy, so it is added even when sub/superscript matches the base. Subscript takes
            // precedence, giving "-30"; otherwise superscript gives "30".
            if (origFileExt == Extension.PPT && (fontFormat.Subscript || fontFormat.Superscript))
            {
                otherValues.Add("baselineoffset", fontFormat.Subscript ? "-30" : "30");
            }
        }

        public SDLXLIFFFormatDefinition(FontFormat fontFormat, Dictionary<string, string> otherValues)
        {
            this.fontFormat = fontFormat;
            this.otherValues = otherValues;
        }

        /// <summary>
        /// GetElementsByTagName searches all descendants, so "fmt-def" and "value" elements are
        /// found at any depth. A repeated fmt-def id makes dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, SDLXLIFFFormatDefinition> ReadSDLXliffFormatCatalog(string fmtDefs, ParagraphBasedImportOptions pbio, out int maxIndex, bool isImport, Dictionary<string, string> mirrorCatalog)
        {
            maxIndex = 0;
            Dictionary<string, SDLXLIFFFormatDefinition> dictionary = new Dictionary<string, SDLXLIFFFormatDefinition>();
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(fmtDefs);
            foreach (XmlElement item in xmlDocument.GetElementsByTagName("fmt-def"))
            {
                string attribute = item.GetAttribute("id");
                SDLXLIFFFormatDefinition sDLXLIFFFormatDefinition = new SDLXLIFFFormatDefinition();
                foreach (XmlElement item2 in item.GetElementsByTagName("value"))
                {
                    if (item2.GetAttribute("key") != null)
                    {
                        switch (item2.GetAttribute("key"))
                        {
                            case "Bold":
                                sDLXLIFFFormatDefinition.fontFormat.Bold = item2.InnerText == "True";
                                break;
                            case "Italic":
                                sDLXLIFFFormatDefinition.fontFormat.Italic = item2.InnerText == "True";
                                break;
                            case "Underline":
                                sDLXLIFFFormatDefinition.fontFormat.Underline = item2.InnerText == "True";
                                break;
                            case "TextPosition":
                                // A TextPosition value other than Superscript or Subscript leaves
                                // both flags unset.
                                if (item2.InnerText == "Superscript")
                                {
                                    sDLXLIFFFormatDefinition.fontFormat.Superscript = true;
                                }
                                else if (item2.InnerText == "Subscript")
                                {
                                    sDLXLIFFFormatDefinition.fontFormat.Subscript = true;
                                }
                                break;
                            default:
                                // InnerText keeps the unescaped text of the value. A repeated key
                                // makes Add throw.
                                sDLXLIFFFormatDefinition.otherValues.Add(item2.GetAttribute("key"), item2.InnerText);
                                break;
                        }
                    }
                    else if (isImport)
                    {
                        ((IBasicProgressContext)pbio.ProgressListener).LogWarning("Key attribute missing from value tag in fmt with id: " + attribute);
                    }
                }
                dictionary.Add(attribute, sDLXLIFFFormatDefinition);
                // Outside import, the mirror catalog maps each definition's serialized text to the
                // first id that produced it. Later definitions with identical text keep that first
                // id.
                if (!isImport)
                {
                    string key = sDLXLIFFFormatDefinition.ToString();
                    if (!mirrorCatalog.ContainsKey(key))
                    {
                        mirrorCatalog.Add(key, attribute);
                    }
                }
                // maxIndex ends as one more than the largest numeric id, and non-numeric ids are
                // ignored. For example, ids "1", "5" and "x" give 6, and a catalog with no numeric
                // ids gives 1.
                if (int.TryParse(attribute, out var result))
                {
                    maxIndex = System.Math.Max(maxIndex, result);
                }
            }
            maxIndex++;
            return dictionary;
        }

        /// <summary>
        /// Takes an open-tag string and returns it with the bold, italic, underline, subscript and
        /// superscript attributes removed, using the attribute names for the original file
        /// extension. Multi-level bpt tags are left unchanged with a warning.
        /// </summary>
        public string RemoveInterpretedFormattings(FileInfo fileInfo, string value, string id, ParagraphBasedImportOptions pbio)
        {
            if (fileInfo.IsMultiLevelBptTag(id))
            {
                ((IBasicProgressContext)pbio.ProgressListener).LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("SDLXLIFFConverter.InterpretedFormattingNotEditable"), id));
                return value;
            }
            using (StringReader input = new StringReader(value))
            {
                using (XmlTextReader xmlTextReader = new XmlTextReader(input))
                {
                    // With no resolver, the reader does not fetch external entities or DTDs while
                    // reading the tag.
                    xmlTextReader.XmlResolver = null;
                    XmlDocument xmlDocument = new XmlDocument();
                    try
                    {
                        // Only the first node is read. If it is not well-formed, the input is
                        // returned unchanged.
                        xmlTextReader.Read();
                    }
                    catch (XmlException)
                    {
                        return value;
                    }
                    XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, xmlTextReader.Name, "");
                    for (int i = 0; i < xmlTextReader.AttributeCount; i++)
                    {
                        xmlTextReader.MoveToAttribute(i);
                        XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(xmlTextReader.Name);
                        xmlAttribute.Value = xmlTextReader.Value;
                        if (xmlTextReader.Name != FormatingInfoForExtensions.GetNameOfFormatForExtension(fileInfo.OrigFileExt, "bold") && xmlTextReader.Name != FormatingInfoForExtensions.GetNameOfFormatForExtension(fileInfo.OrigFileExt, "italic") && xmlTextReader.Name != FormatingInfoForExtensions.GetNameOfFormatForExtension(fileInfo.OrigFileExt, "underline") && xmlTextReader.Name != FormatingInfoForExtensions.GetNameOfFormatForExtension(fileInfo.OrigFileExt, "subscript") && xmlTextReader.Name != FormatingInfoForExtensions.GetNameOfFormatForExtension(fileInfo.OrigFileExt, "superscript"))
                        {
                            xmlNode.Attributes.Append(xmlAttribute);
                        }
                    }
                    // OuterXml of the childless element ends in " />". Removing the second-to-last
                    // character (the slash) turns it into an open tag. For example, <cf a="1" />
                    // becomes <cf a="1" >.
                    return xmlNode.OuterXml.Remove(xmlNode.OuterXml.Length - 2, 1);
                }
            }
        }

        public bool Equals(SDLXLIFFFormatDefinition format)
        {
            if (!fontFormat.Equals(format.fontFormat))
            {
                return false;
            }
            if (otherValues.Count != format.otherValues.Count)
            {
                return false;
            }
            foreach (string key in otherValues.Keys)
            {
                if (!format.otherValues.ContainsKey(key))
                {
                    return false;
                }
                // Differing values still count as equal in two cases. The first is a TextColor key
                // where both values are "Black" or "WindowText". The second is any key where both
                // values contain a single-quoted alphanumeric run, such as 'A1' and 'B2'.
                if (otherValues[key] != format.otherValues[key] && (key != "TextColor" || ((!(otherValues[key] == "Black") && !(otherValues[key] == "WindowText")) || (!(format.otherValues[key] == "Black") && !(format.otherValues[key] == "WindowText"))) && (!Regex.IsMatch(otherValues[key], "'[0-9a-zA-Z]+'") || !Regex.IsMatch(format.otherValues[key], "'[0-9a-zA-Z]+'"))))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The font format is copied, but the otherValues dictionary is the same instance, so
        /// changing its entries affects both definitions.
        /// </summary>
        public SDLXLIFFFormatDefinition Clone()
        {
            SDLXLIFFFormatDefinition sDLXLIFFFormatDefinition = new SDLXLIFFFormatDefinition();
            sDLXLIFFFormatDefinition.fontFormat = fontFormat.Clone();
            sDLXLIFFFormatDefinition.otherValues = otherValues;
            return sDLXLIFFFormatDefinition;
        }

        /// <summary>
        /// Font values are written before the other values, in the same order ToString uses.
        /// </summary>
        public void WriteFormatDefinition(XmlTextWriter writer, string id)
        {
            writer.WriteStartElement("fmt-def");
            writer.WriteAttributeString("id", id);
            fontFormat.WriteFormatIntoFormatDefinition(writer);
            writeOtherValues(writer);
            writer.WriteFullEndElement();
        }

        private void writeOtherValues(XmlWriter writer)
        {
            foreach (KeyValuePair<string, string> otherValue in OtherValues)
            {
                writer.WriteStartElement("value");
                writer.WriteAttributeString("key", otherValue.Key);
                writer.WriteString(otherValue.Value);
                writer.WriteFullEndElement();
            }
        }

        /// <summary>
        /// Each set flag becomes an attribute whose name and value come from
        /// FormatingInfoForExtensions for the given extension. Unset flags add nothing, so the tag
        /// carries only overrides.
        /// </summary>
        public string BuildOpenTagValue(Extension origFileExt)
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, "cf", "");
            if (fontFormat.BoldValueSet)
            {
                XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(FormatingInfoForExtensions.GetNameOfFormatForExtension(origFileExt, "bold"));
                xmlAttribute.Value = FormatingInfoForExtensions.GetValueOfFormatForExtension(origFileExt, "bold", fontFormat.Bold);
                xmlNode.Attributes.Append(xmlAttribute);
            }
            if (fontFormat.ItalicValueSet)
            {
                XmlAttribute xmlAttribute2 = xmlDocument.CreateAttribute(FormatingInfoForExtensions.GetNameOfFormatForExtension(origFileExt, "italic"));
                xmlAttribute2.Value = FormatingInfoForExtensions.GetValueOfFormatForExtension(origFileExt, "italic", fontFormat.Italic);
                xmlNode.Attributes.Append(xmlAttribute2);
            }
            if (fontFormat.UnderlineValueSet)
            {
                XmlAttribute xmlAttribute3 = xmlDocument.CreateAttribute(FormatingInfoForExtensions.GetNameOfFormatForExtension(origFileExt, "underline"));
                xmlAttribute3.Value = FormatingInfoForExtensions.GetValueOfFormatForExtension(origFileExt, "underline", fontFormat.Underline);
                xmlNode.Attributes.Append(xmlAttribute3);
            }
            if (fontFormat.SubscriptSet)
            {
                XmlAttribute xmlAttribute4 = xmlDocument.CreateAttribute(FormatingInfoForExtensions.GetNameOfFormatForExtension(origFileExt, "subscript"));
                xmlAttribute4.Value = FormatingInfoForExtensions.GetValueOfFormatForExtension(origFileExt, "subscript", fontFormat.Subscript);
                xmlNode.Attributes.Append(xmlAttribute4);
                // PPT also gets an explicit baseline offset: "-30" for subscript here and "30" for
                // superscript below.
                if (fontFormat.Subscript && origFileExt == Extension.PPT)
                {
                    XmlAttribute xmlAttribute5 = xmlDocument.CreateAttribute("baselineoffset");
                    xmlAttribute5.Value = "-30";
                    xmlNode.Attributes.Append(xmlAttribute5);
                }
            }
            if (fontFormat.SuperscriptSet)
            {
                XmlAttribute xmlAttribute6 = xmlDocument.CreateAttribute(FormatingInfoForExtensions.GetNameOfFormatForExtension(origFileExt, "superscript"));
                xmlAttribute6.Value = FormatingInfoForExtensions.GetValueOfFormatForExtension(origFileExt, "superscript", fontFormat.Superscript);
                xmlNode.Attributes.Append(xmlAttribute6);
                if (fontFormat.Superscript && origFileExt == Extension.PPT)
                {
                    XmlAttribute xmlAttribute7 = xmlDocument.CreateAttribute("baselineoffset");
                    xmlAttribute7.Value = "30";
                    xmlNode.Attributes.Append(xmlAttribute7);
                }
            }
            // The slash of the self-closing form is removed so the result is an open tag. For
            // example, <cf /> becomes <cf >.
            return xmlNode.OuterXml.Remove(xmlNode.OuterXml.Length - 2, 1);
        }

        /// <summary>
        /// Declared with new rather than override. The text is used as the mirror-catalog key, so
        /// two definitions with the same set flags and the same other values, in the same order,
        /// give the same key.
        /// </summary>
        public string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(fontFormat.ToString());
            XmlWriterSettings settings = new XmlWriterSettings
            {
                ConformanceLevel = ConformanceLevel.Fragment
            };
            using (XmlWriter writer = XmlWriter.Create(stringBuilder, settings))
            {
                writeOtherValues(writer);
            }
            return stringBuilder.ToString();
        }
    }
}
