/*
 * Maps source document types to the names and values they use for bold, italic, underline,
 * subscript and superscript, and builds or rewrites the bpt-props XML that carries this
 * formatting. GetExtension turns a file name into an Extension, and the format table plus a list
 * of file type ids decide whether formatting import applies at all. CreateBptPropsTag builds props
 * from a FontFormat. GetBptPropsTag, for DOCX and PPTX, parses existing props, finds the value
 * element named by GetKeyAttributeOfValueElement, and removes those five formats from the run
 * properties escaped inside it. Table lookups throw when an extension or format name is missing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.IO;

namespace RentaZo.DocConverters.SDLXLIFF
{
    class FormatingInfoForExtensions
    {
        /// <summary>
        /// One entry per supported extension; Other has none, so any lookup for it throws and
        /// IsFormatImportNeededForExtension returns false. The strings are used verbatim, so case
        /// matters: DOCX uses "True"/"False" for bold and italic but lowercase for the rest.
        /// Example: DOC with "underline" and true gives the name "underlinestyle" and the value
        /// "single".
        /// </summary>
        public static List<FormatingInfoForExtension> FormatingInfoForExtensionList = new List<FormatingInfoForExtension> ()
        {
            new FormatingInfoForExtension(Extension.DOCX, new Dictionary<string, FormatValues> ()
            {
                { "bold", new FormatValues("bold", "True", "False") },
                { "italic", new FormatValues("italic", "True", "False") },
                { "underline", new FormatValues("underline", "true", "false") },
                { "subscript", new FormatValues("subscript", "true", "false") },
                { "superscript", new FormatValues("superscript", "true", "false") }
            }),
            new FormatingInfoForExtension(Extension.DOC, new Dictionary<string, FormatValues> ()
            {
                { "bold", new FormatValues("bold", "on", "off") },
                { "italic", new FormatValues("italic", "on", "off") },
                { "underline", new FormatValues("underlinestyle", "single", "off") },
                { "subscript", new FormatValues("subscript", "on", "off") },
                { "superscript", new FormatValues("superscript", "on", "off") }
            }),
            new FormatingInfoForExtension(Extension.RTF, new Dictionary<string, FormatValues> ()
            {
                { "bold", new FormatValues("bold", "on", "off") },
                { "italic", new FormatValues("italic", "on", "off") },
                { "underline", new FormatValues("underlinestyle", "single", "off") },
                { "subscript", new FormatValues("subscript", "on", "off") },
                { "superscript", new FormatValues("superscript", "on", "off") }
            }),
            new FormatingInfoForExtension(Extension.XLS, new Dictionary<string, FormatValues> ()
            {
                { "bold", new FormatValues("bold", "on", "off") },
                { "italic", new FormatValues("italic", "on", "off") },
                { "underline", new FormatValues("underlinestyle", "single", "off") },
                { "subscript", new FormatValues("subscript", "on", "off") },
                { "superscript", new FormatValues("superscript", "on", "off") }
            }),
            new FormatingInfoForExtension(Extension.XLSX, new Dictionary<string, FormatValues> ()
            {
                { "bold", new FormatValues("bold", "on", "off") },
                { "italic", new FormatValues("italic", "on", "off") },
                { "underline", new FormatValues("underlinestyle", "single", "off") },
                { "subscript", new FormatValues("subscript", "on", "off") },
                { "superscript", new FormatValues("superscript", "on", "off") }
            }),
            new FormatingInfoForExtension(Extension.PPT, new Dictionary<string, FormatValues> ()
            {
                { "bold", new FormatValues("bold", "on", "off") },
                { "italic", new FormatValues("italic", "on", "off") },
                { "underline", new FormatValues("underline", "on", "off") },
                { "subscript", new FormatValues("subscript", "on", "off") },
                { "superscript", new FormatValues("superscript", "on", "off") }
            }),
            new FormatingInfoForExtension(Extension.PPTX, new Dictionary<string, FormatValues> ()
            {
                { "bold", new FormatValues("bold", "true", "false") },
                { "italic", new FormatValues("italic", "true", "false") },
                { "underline", new FormatValues("underline", "true", "false") },
                { "subscript", new FormatValues("subscript", "true", "false") },
                { "superscript", new FormatValues("superscript", "true", "false") }
            })
        };

        /// <summary>
        /// Uses the first table entry whose extension equals ext; an unknown extension throws here,
        /// and an unknown format name throws in GetValueOfFormating.
        /// </summary>
        public static string GetValueOfFormatForExtension(Extension ext, string format, bool trueValue)
        {
            foreach (FormatingInfoForExtension info in FormatingInfoForExtensionList)
            {
                if (info.Ext.Equals (ext))
                {
                    return info.GetValueOfFormating(format, trueValue);
                }
            }

            throw new Exception ("Extension not found in list!");
        }

        public static string GetNameOfFormatForExtension(Extension ext, string format)
        {
            foreach (FormatingInfoForExtension info in FormatingInfoForExtensionList)
            {
                if (info.Ext.Equals(ext))
                {
                    return info.GetNameOfFormating(format);
                }
            }

            throw new Exception("Extension not found in list!");
        }

        /// <summary>
        /// True exactly for the extensions in the table (DOC, DOCX, RTF, XLS, XLSX, PPT and PPTX);
        /// false for Other.
        /// </summary>
        public static bool IsFormatImportNeededForExtension(Extension ext)
        {
            foreach (FormatingInfoForExtension info in FormatingInfoForExtensionList)
            {
                if (info.Ext.Equals(ext))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compared against the text of sdl:filetype-id elements by
        /// IsFormatImportNeededForFileTypeId.
        /// </summary>
        private static List<string> importableFileTypeIdList = new List<string>()
        {
            "Excel 2003 v 2.0.0.0", "Excel 2007 v 2.0.0.0", "PowerPoint XP-2003 v 1.0.0.0", "PowerPoint 2007 v 2.0.0.0",
            "RTF v 1.0.0.0", "Word 2000-2003 v 1.0.0.0", "Word 2007 v 2.0.0.0", 
            "WordprocessingML v. 2", "DOC v 2.0.0.0", "PresentationML v. 1", "PPT v 2.0.0.0", "SpreadsheetML v. 1", "XLS v 3.0.0.0", "RTF v 2.0.0.0"
        };
        
        public static bool IsFormatImportNeededForFileTypeId(string fileTypeId)
        {
            // An exact match passes, and so does any id that contains a listed string as a
            // substring, so an id with extra text around a listed entry still counts as
            // importable.
            return importableFileTypeIdList.Contains(fileTypeId) || importableFileTypeIdList.Exists(s=> fileTypeId.Contains(s));
        }

        /// <summary>
        /// Gives the key attribute value that marks the value element holding the run properties to
        /// be stripped; only DOCX and PPTX are covered, and any other extension throws.
        /// </summary>
        public static string GetKeyAttributeOfValueElement(Extension ext)
        {
            switch (ext)
            {
                case Extension.DOCX:
                    return "property";
                case Extension.PPTX:
                    return "nodepart";
                default:
                    throw new Exception("This extension is not added yet: " + ext.ToString());
            }
        }

        /// <summary>
        /// For backward compatibility: light format tags may carry a 'nameAttributeDiffersFromCf' value
        /// with which the xlf file cannot be properly re-imported, so the properties have to be modified.
        /// </summary>
        /// <param name="properties">The properties attribute as string.</param>
        /// <param name="nameAttributeDiffersFromCf">The property of bpt tags containing this attribute.</param>
        /// <param name="ext">The extension of the file which is being reimported.</param>
        public static string GetBptPropsTag(Extension ext, string properties, bool nameAttributeDiffersFromCf)
        {
            // DOCX props are stripped only when nameAttributeDiffersFromCf is false and are
            // otherwise returned unchanged; PPTX props are always stripped; XLS and XLSX props are
            // returned unchanged; every other extension, including DOC, RTF and PPT, gets an empty
            // string.
            switch (ext)
            {
                case Extension.DOCX:
                    if (!nameAttributeDiffersFromCf)
                    {
                        return getModifiedBptPropsTag(properties, ext);
                    }
                    break; // => else return original properties
                case Extension.PPTX:
                    return getModifiedBptPropsTag(properties, ext);
                case Extension.XLS:
                case Extension.XLSX:
                    break; // => return original properties
                default:
                    return "";
            }
            return properties;
        }

        private static string getModifiedBptPropsTag(string properties, Extension ext)
        {
            // Null or empty props are returned as they are, before any XML parsing or extension
            // check.
            if (String.IsNullOrEmpty(properties))
            {
                return properties;
            }

            string keyValue = GetKeyAttributeOfValueElement(ext);

            XmlDocument doc = new XmlDocument();
            // Empty default-namespace declarations are removed from the text before it is parsed.
            properties = properties.Replace ("xmlns=\"\"", "");
            doc.LoadXml(properties);
            // Only direct children of the first node are checked, and every "value" element whose
            // key attribute equals keyValue is modified, not just the first one.
            foreach (object childObj in doc.FirstChild.ChildNodes)
            {
                XmlNode child = childObj as XmlNode;
                if (child.Name == "value")
                {
                    bool isToModify = false;
                    foreach (XmlAttribute attr in child.Attributes)
                    {
                        if (attr.Name == "key" && attr.Value == keyValue)
                        {
                            isToModify = true;
                        }
                    }
                    if (isToModify)
                    {
                        modifyValueTag(child, ext);
                    }
                }
            }
            return doc.OuterXml;
        }

        private static void modifyValueTag(XmlNode node, Extension ext)
        {
            XmlDocument doc = new XmlDocument();
            // The value element's first child is text holding the escaped run properties. It is
            // loaded as its own document with namespace handling off, so prefixed names such as
            // w:b load without declarations and compare by literal Name. The stripped XML is
            // written back as text and is escaped again when the outer document is serialised.
            using (StringReader stringreader = new StringReader(node.FirstChild.Value))
            using (XmlTextReader reader = new XmlTextReader(stringreader) { Namespaces = false })
            {
                doc.Load(reader);
                removeBIUSSFormat(ext, doc.FirstChild);
                node.FirstChild.Value = doc.FirstChild.OuterXml;
            }
        }

        /// <summary>
        /// DOCX run properties lose child elements and PPTX run properties lose attributes. Both
        /// loops run backwards so that removing an item does not shift the indices still to be
        /// visited.
        /// </summary>
        private static void removeBIUSSFormat(Extension ext, XmlNode node)
        {
            switch (ext)
            {
                case Extension.DOCX:
                    // w:b and w:i are removed whatever their attributes; w:u only with
                    // w:val="single"; w:vertAlign only with subscript or superscript. Example: for
                    // w:rPr holding w:b, w:u w:val="double" and w:color, only w:b is removed.
                    int count = node.ChildNodes.Count;
                    for (int i = count - 1; i >= 0; i--)
                    {
                        if (node.ChildNodes[i].Name == "w:b")
                        {
                            node.RemoveChild(node.ChildNodes[i]);
                        }
                        else if (node.ChildNodes[i].Name == "w:i")
                        {
                            node.RemoveChild(node.ChildNodes[i]);
                        }
                        else if (node.ChildNodes[i].Name == "w:u")
                        {
                            bool found = false;
                            foreach (XmlAttribute attr in node.ChildNodes[i].Attributes)
                            {
                                if (attr.Name == "w:val" && attr.Value == "single")
                                {
                                    found = true;
                                }
                            }
                            if (found)
                            {
                                node.RemoveChild(node.ChildNodes[i]);
                            }
                        }
                        else if (node.ChildNodes[i].Name == "w:vertAlign")
                        {
                            bool found = false;
                            foreach (XmlAttribute attr in node.ChildNodes[i].Attributes)
                            {
                                if (attr.Name == "w:val" && attr.Value == "subscript")
                                {
                                    found = true;
                                }
                                else if (attr.Name == "w:val" && attr.Value == "superscript")
                                {
                                    found = true;
                                }
                            }
                            if (found)
                            {
                                node.RemoveChild(node.ChildNodes[i]);
                            }
                        }
                    }
                    break;
                case Extension.PPTX:
                    // b and i are removed whatever their value, u only when it is "sng", and
                    // baseline only at the two values CreateBptPropsTag writes for subscript and
                    // superscript, so baseline="0" stays.
                    count = node.Attributes.Count;
                    for (int i = count - 1; i >= 0; i--)
                    {
                        if (node.Attributes[i].Name == "b")
                        {
                            node.Attributes.RemoveAt(i);
                        }
                        else if (node.Attributes[i].Name == "i")
                        {
                            node.Attributes.RemoveAt(i);
                        }
                        else if (node.Attributes[i].Name == "u" && node.Attributes[i].Value == "sng")
                        {
                            node.Attributes.RemoveAt(i);
                        }
                        else if (node.Attributes[i].Name == "baseline")
                        {
                            if (node.Attributes[i].Value == "-25000" || node.Attributes[i].Value == "30000")
                            {
                                node.Attributes.RemoveAt(i);
                            }
                        }
                    }
                    break;
                default:
                    throw new Exception("This extension is not added yet: " + ext.ToString());
            }
        }

        /// <summary>
        /// In every branch subscript wins over superscript when both are set. An extension without
        /// a branch here, such as RTF or Other, gets an empty string.
        /// </summary>
        public static string CreateBptPropsTag(Extension ext, FontFormat fontFormat)
        {
            switch (ext)
            {
                case Extension.PPT:
                case Extension.PPTX:
                    // All four attributes are always written, including explicit off values.
                    // Example: bold only gives baseline="0" b="1" i="0" u="none".
                    StringBuilder bldr = new StringBuilder();
                    if (fontFormat.Subscript)
                    {
                        bldr.Append (" baseline=\"-25000\"");
                    }
                    else if (fontFormat.Superscript)
                    {
                        bldr.Append (" baseline=\"30000\"");
                    }
                    else
                    {
                        bldr.Append (" baseline=\"0\"");
                    }
                    bldr.Append(String.Format(" b=\"{0}\"", fontFormat.Bold ? 1 : 0));
                    bldr.Append(String.Format(" i=\"{0}\"", fontFormat.Italic ? 1 : 0));
                    bldr.Append(" u=\"" + (fontFormat.Underline ? "sng" : "none") + "\"");
                    // The inner run properties are escaped (&lt; &gt;) because they are carried as
                    // text inside a value element.
                    return String.Format("<bpt-props><value key=\"ContentFormattingTagPairTypeKey\">True</value><value key=\"RunPropertiesEntity\">&lt;a:rPr{0}/&gt;</value></bpt-props>", bldr.ToString ());

                case Extension.XLS:
                case Extension.XLSX:
                    // Only the formats that are set produce an entry, so a FontFormat with nothing
                    // set gives an empty FormattingEntities value.
                    StringBuilder bldr2 = new StringBuilder();
                    if (fontFormat.Bold)
                    {
                        bldr2.Append ("&lt;b/&gt;");
                    }
                    if (fontFormat.Italic)
                    {
                        bldr2.Append ("&lt;i/&gt;");
                    }
                    if (fontFormat.Underline)
                    {
                        bldr2.Append ("&lt;u/&gt;");
                    }
                    if (fontFormat.Subscript)
                    {
                        bldr2.Append ("&lt;vertAlign val=\"subscript\"/&gt;");
                    }
                    else if (fontFormat.Superscript)
                    {
                        bldr2.Append ("&lt;vertAlign val=\"superscript\"/&gt;");
                    }
                    return String.Format("<bpt-props><value key=\"ContentFormattingTagPairTypeKey\">True</value><value key=\"FormattingEntities\">{0}</value></bpt-props>", bldr2.ToString ());

                case Extension.DOC:
                case Extension.DOCX:
                    // Each format that is set adds three value elements: the escaped element
                    // itself, its parent element and a readable property value.
                    StringBuilder bldr3 = new StringBuilder();
                    if (fontFormat.Bold)
                    {
                        bldr3.Append ("<value key=\"w:b\">&lt;w:b/&gt;</value><value key=\"Parent: w:b\">w:r</value><value key=\"Bold\">True</value>");
                    }
                    if (fontFormat.Italic)
                    {
                        bldr3.Append ("<value key=\"w:i\">&lt;w:i/&gt;</value><value key=\"Parent: w:i\">w:r</value><value key=\"Italic\">True</value>");
                    }
                    if (fontFormat.Underline)
                    {
                        bldr3.Append ("<value key=\"w:u\">&lt;w:u w:val=\"single\"/&gt;</value><value key=\"Parent: w:u\">w:r</value><value key=\"Underline\">single</value>");
                    }
                    if (fontFormat.Subscript)
                    {
                        bldr3.Append ("<value key=\"w:vertAlign\">&lt;w:vertAlign w:val=\"subscript\"/&gt;</value><value key=\"Parent: w:vertAlign\">w:r</value><value key=\"TextPosition\">Subscript</value>");
                    }
                    else if (fontFormat.Superscript)
                    {
                        bldr3.Append ("<value key=\"w:vertAlign\">&lt;w:vertAlign w:val=\"superscript\"/&gt;</value><value key=\"Parent: w:vertAlign\">w:r</value><value key=\"TextPosition\">Superscript</value>");
                    }
                    return String.Format("<bpt-props><value key=\"ContentFormattingTagPairTypeKey\">True</value><value key=\"StartTag\">w:rPr</value><value key=\"ParentTag\">w:r</value>{0}</bpt-props>", bldr3.ToString ());

            }
            return "";
        }

        public static Extension GetExtension(string origFileName)
        {
            // Path.GetExtension takes only the last extension, dot included, and upper-casing
            // makes the match case-insensitive. Example: "a.Docx" gives DOCX, "a.docx.bak" gives
            // Other, and a name with no extension gives an empty string and so Other.
            switch (Path.GetExtension (origFileName).ToUpperInvariant()) 
            {
                case ".DOC": return Extension.DOC;
                case ".DOCX": return Extension.DOCX;
                case ".RTF": return Extension.RTF;
                case ".PPT": return Extension.PPT;
                case ".PPTX": return Extension.PPTX;
                case ".XLS": return Extension.XLS;
                case ".XLSX": return Extension.XLSX;
                default:
                    return Extension.Other;
            }
        }
    }

    /// <summary>
    /// Pairs one extension with its format table; lookups compare keys with string.Equals, which is
    /// ordinal and case-sensitive.
    /// </summary>
    class FormatingInfoForExtension
    {
        public Extension Ext;
        public Dictionary<string, FormatValues> FormatValues = new Dictionary<string, FormatValues>();

        public FormatingInfoForExtension(Extension ext, Dictionary<string, FormatValues> formatValues)
        {
            Ext = ext;
            FormatValues = formatValues;
        }

        /// <summary>
        /// Example: "Bold" does not match the key "bold", so it throws rather than returning a
        /// value.
        /// </summary>
        public string GetValueOfFormating(string format, bool trueValue)
        {
            foreach (KeyValuePair<string, FormatValues> valuePair in FormatValues)
            {
                if (valuePair.Key.Equals (format)) 
                {
                    return valuePair.Value.GetValue(trueValue);
                }
            }

            throw new Exception("Formating not found for given extension!");
        }

        public string GetNameOfFormating (string format)
        {
            foreach (KeyValuePair<string, FormatValues> valuePair in FormatValues)
            {
                if (valuePair.Key.Equals(format))
                {
                    return valuePair.Value.Name;
                }
            }

            throw new Exception("Formating not found for given extension!");
        }
    }

    /// <summary>
    /// A format's property name in the source format together with the strings written for on and
    /// off; GetValue picks one of the two by the flag.
    /// </summary>
    class FormatValues
    {
        public string Name;
        public string TrueValue;
        public string FalseValue;

        public FormatValues (string name, string trueValue, string falseValue)
        {
            Name = name;
            TrueValue = trueValue;
            FalseValue = falseValue;
        }

        public string GetValue (bool isTrue)
        {
            if (isTrue)
            {
                return TrueValue;
            }
            else
            {
                return FalseValue;
            }
        }
    }
}
