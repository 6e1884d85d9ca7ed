/*
 * Converts the node an XmlReader stands on into tag text or into the framework's SectionTag and
 * ExITag objects, copies or renames elements into an XmlWriter, finds a file's encoding, and loads
 * XmlDocuments with DTDs ignored. Methods that walk attributes with MoveToNextAttribute end with
 * MoveToElement, so the caller's reader is back on the element for IsEmptyElement checks and later
 * Read calls. WriteElement and ChangeAttributeName write only the start tag of a non-empty
 * element; the caller writes the end tag when the reader reaches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Abstractions;
using System.Xml.XPath;
using System.Xml;
using RentaZo.DocConverters.XML;
using Wmhelp.XPath2;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiXML
{
    static class StaticMethods
    {
        /// <summary>
        /// Passing false to WriteAttributes copies only the attributes present in the source, not
        /// DTD defaults.
        /// </summary>
        internal static void WriteElement(this XmlWriter writer, XmlReader reader)
        {
            writer.WriteStartElement(reader.Name);
            writer.WriteAttributes(reader, false);

            if (reader.IsEmptyElement)
            {
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Picks the encoding from a byte-order mark first and otherwise from the XML declaration's
        /// encoding attribute; returns null when neither is present, so callers must handle null.
        /// </summary>
        internal static Encoding GetEncodingToUse(string filePath)
        {
            var fileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;

            using (System.IO.Abstractions.FileSystemStream fs = fileSystem.File.OpenRead(filePath))
            {
                Encoding result;
                using (var sr = new System.IO.StreamReader(fs, Encoding.Default, true))
                {
                    sr.Read();
                    result = sr.CurrentEncoding;
                }
                // With no BOM, CurrentEncoding stays the same Encoding.Default instance that was
                // passed in, so a different object means a BOM chose the encoding.
                if (result != Encoding.Default)
                {
                    return result;
                }

                result = null;
                // The file is opened a second time because disposing the StreamReader above also
                // closed the first stream.
                using (var fsx = fileSystem.File.OpenRead(filePath))
                using (var xr = new System.Xml.XmlTextReader(fsx) { XmlResolver = null })
                {
                    // A declaration can only come before the root element, so the scan stops at
                    // the declaration, at the first element, or at end of file.
                    while (!xr.EOF && xr.NodeType != XmlNodeType.XmlDeclaration)
                    {
                        if (xr.NodeType == XmlNodeType.Element)
                        {
                            break; //if this were a 10M+ element XML, this would waste too much time, so just stop here
                        }
                        xr.Read();
                    }
                    // MoveToAttribute is true only when the declaration states an encoding;
                    // MoveToElement then returns to the declaration node so Encoding is read
                    // there.
                    if (xr.NodeType == XmlNodeType.XmlDeclaration && xr.MoveToAttribute("encoding"))
                    {
                        xr.MoveToElement();
                        result = xr.Encoding;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Builds tag text from a SectionTag: Close gives "&lt;/p&gt;" with no attributes, Empty
        /// gives "&lt;br /&gt;", and Open with class=x gives "&lt;p class="x"&gt;". Values are
        /// appended as stored, with no entity escaping.
        /// </summary>
        internal static string SectionTagToString(SectionTag stag)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<");
            if (stag.TagType == SectionTag.Types.Close)
                sb.Append("/");
            sb.Append(stag.Name);
            if (stag.TagType != SectionTag.Types.Close)
                foreach (SectionAttribute attr in stag.Attributes)
                    sb.AppendFormat(" {0}=\"{1}\"", attr.Name, attr.Value);
            if (stag.TagType == SectionTag.Types.Empty)
                sb.Append(" /");
            sb.Append(">");

            return sb.ToString();
        }

        #region XmlDocument
        /// <summary>
        /// Only elements and attributes count as importable content; text, comments and other node
        /// kinds do not.
        /// </summary>
        public static bool IsValidAsImportableContent(this System.Xml.XPath.XPathNavigator nav)
        {
            return nav.NodeType == XPathNodeType.Element || nav.NodeType == XPathNodeType.Attribute;
        }

        public static bool IsImportableContent(this System.Xml.XmlNode node)
        {
            return node.NodeType == XmlNodeType.Element || node.NodeType == XmlNodeType.Attribute;
        }

        public static void LoadXmlFromFileIgnoringDtd(this XmlDocument doc, string filePath)
        {
            var fileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;
            XmlReaderSettings settings = new XmlReaderSettings();
            // Ignore makes documents with a DOCTYPE load instead of failing under the default
            // Prohibit setting; the DTD itself is skipped.
            settings.DtdProcessing = DtdProcessing.Ignore;
            using (var stream = fileSystem.File.OpenRead(filePath))
            using (var xReader = XmlReader.Create(stream, settings))
            {
                doc.Load(xReader);
            }
        }
        #endregion

        /// <summary>
        /// Copies the current start tag and renames attribute `from` to `to`; it returns without
        /// writing anything when the reader is not on an element.
        /// </summary>
        public static void ChangeAttributeName(XmlReader reader, XmlWriter writer, string from, string to, bool avoidCollision = false)
        {
            if (reader.NodeType != XmlNodeType.Element)
                return;

            writer.WriteStartElement(reader.Name);

            int appendId = 1;
            // The free suffix is found by probing `from` with numbers starting at 1. Example: from
            // and to both "id" on an element with id, id1 and id2 gives appendId 3, so id is
            // written as id3 while id1 and id2 keep their names.
            if (avoidCollision)
            {
                while (reader.GetAttribute(from + appendId.ToString()) != null)
                    ++appendId;
            }

            while (reader.MoveToNextAttribute())
            {
                bool changeThis = reader.Name == from;
                string writeName = changeThis ? to : reader.Name;
                if (avoidCollision && changeThis)
                {
                    writeName = to + appendId.ToString();
                }

                writer.WriteAttributeString(writeName, reader.Value);
            }
            // Returns from the last attribute to the element, so IsEmptyElement describes the
            // element and not an attribute.
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                writer.WriteEndElement();
            }
        }

        internal static SectionTag ElementToSectionTag(this XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element)
                throw new ArgumentException("This function should only be called when the reader is on an Element node");

            // A self-closing element becomes Empty, anything else Open; attributes are copied in
            // document order.
            SectionTag.Types type = reader.IsEmptyElement ? SectionTag.Types.Empty : SectionTag.Types.Open;
            SectionTag sTag = new SectionTag(type, reader.Name);
            while (reader.MoveToNextAttribute())
            {
                SectionAttribute attr = new SectionAttribute(reader.Name, reader.Value);
                sTag.Attributes.Add(attr);
            }
            reader.MoveToElement();

            return sTag;
        }

        /// <summary>
        /// Renders the current start or end tag as text. Element and EndElement are the only
        /// accepted node types.
        /// </summary>
        internal static string TagToString(this XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement)
                throw new ArgumentException("The reader must stand on an Element or EndElement node.");

            if (reader.NodeType == XmlNodeType.EndElement)
                return string.Format("</{0}>", reader.Name);

            var builder = new StringBuilder();
            builder.AppendFormat("<{0}", reader.Name);
            while (reader.MoveToNextAttribute())
            {
                // "&" is replaced first so the ampersands added by the later replacements are not
                // escaped twice. Example: a<b&"c" becomes a&lt;b&amp;&quot;c&quot;.
                builder.AppendFormat(" {0}=\"{1}\"", reader.Name, reader.Value.Replace("&", "&amp;").Replace("<", "&lt;").Replace("\"", "&quot;"));
            }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                builder.Append(" /");

            builder.Append(">");

            return builder.ToString();
        }

        internal static SectionTag EndElementToSectionTag(this XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.EndElement)
                throw new ArgumentException("This function should only be called when the reader stands on an EndElement node");

            return new SectionTag(SectionTag.Types.Close, reader.Name);
        }

        /// <summary>
        /// Maps a self-closing element to OpenClose, other elements to Open and an end tag to
        /// Close; any other node type throws. An end tag has no attributes, so its Attributes array
        /// is empty.
        /// </summary>
        internal static ExITag TagToExITag(this XmlReader reader)
        {
            ExITag result = new ExITag();

            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.IsEmptyElement)
                    result.Type = ExITagType.OpenClose;
                else
                    result.Type = ExITagType.Open;
            }
            else if (reader.NodeType == XmlNodeType.EndElement)
                result.Type = ExITagType.Close;
            else
                throw new InvalidOperationException("Unexpected node type.");

            result.Name = reader.Name;
            List<ExAttr> attributes = new List<ExAttr>();
            while (reader.MoveToNextAttribute())
                attributes.Add(new ExAttr { Name = reader.Name, Value = reader.Value });

            reader.MoveToElement();
            result.Attributes = attributes.ToArray();

            return result;
        }

        /// <summary>
        /// Wraps a plain string as a SectionText, with every AppendString flag set to false.
        /// </summary>
        internal static SectionText ToSectionText(this string value)
        {
            SectionText result = new SectionText();
            result.AppendString(value, false, false, false, false, false);
            return result;
        }

        /// <summary>
        /// Example: name xml-stylesheet with value href="a.xsl" gives &lt;?xml-stylesheet
        /// href="a.xsl"?&gt;. One space is always placed between name and value, even when the
        /// value is empty.
        /// </summary>
        internal static string ProcessingInstructionToString(this XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.ProcessingInstruction)
                throw new InvalidOperationException("The reader must stand on a ProcessingInstruction node.");

            return string.Format("<?{0} {1}?>", reader.Name, reader.Value);
        }

        /// <summary>
        /// A null section throws and an empty one returns false.
        /// </summary>
        internal static bool EndsWithSpace(this SectionText section)
        {
            if (section == null)
                throw new ArgumentException("Section cannot be null.");

            if (section.Length == 0)
                return false;

            var lastChar = section.Chars.Last();
            // A trailing structural tag or inline tag is not treated as whitespace.
            if (lastChar.IsStructuralTag || lastChar.ITag != null)
                return false;

            // Only character code 32, a plain space, counts; a tab or other whitespace character
            // gives false.
            return ((int?)lastChar.Char) == 32;
        }

        /// <summary>
        /// xml:space none throws. Preserve always maps to Preserve, and Default maps to Normalize
        /// only when normalizeByDefault is true.
        /// </summary>
        internal static WSHandlingType ToWhitespaceHandling(this XmlSpace xmlSpace, bool normalizeByDefault)
        {
            if (xmlSpace == XmlSpace.None)
                throw new InvalidOperationException("Can't convert xml:space=\"none\" to whitespace handling.");

            if (xmlSpace == XmlSpace.Preserve || !normalizeByDefault)
                return WSHandlingType.Preserve;

            return WSHandlingType.Normalize;
        }
    }
}
