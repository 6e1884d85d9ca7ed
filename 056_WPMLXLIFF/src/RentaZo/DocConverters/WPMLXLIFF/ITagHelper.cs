/*
 * Converts inline XML tags between three forms: a TransUnitITag captured from a reader, the
 * framework's SectionTag, and elements written to an XmlTextWriter. CreateSectionTagFromElement
 * maps a node to an Open, Close or Empty SectionTag and copies its attributes. The two Write
 * methods replay a tag onto a writer. Open and Close tags are written as separate start and end
 * calls, so the writer only gets well-formed output when tags arrive in matched, nested order.
 */
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.WPMLXLIFF {
    public static class ITagHelper {
        /// <summary>
        /// Names of the inline tag kinds that IsTagSupported accepts; the match is exact and
        /// case-sensitive.
        /// </summary>
        private static readonly string[] supportedTags = new string[] { "g", "x", "bx", "ex", "bpt", "ept", "ph", "it", "mrk" };

        public static bool IsTagSupported(string name) {
            return supportedTags.Contains(name);
        }

		public static SectionTag CreateSectionTagFromElement(TransUnitITag transUnitITag) {
			// Nodes that are neither element starts nor element ends produce null, so callers must
			// be ready to drop such pieces.
			if (transUnitITag.NodeType != XmlNodeType.Element && transUnitITag.NodeType != XmlNodeType.EndElement &&
				(transUnitITag.NodeType != XmlNodeType.Element || !IsTagSupported(transUnitITag.TagName)))
				return null;

			// The empty check comes first: an element such as <x id="1"/> becomes Empty, an end
			// node becomes Close, and any other start becomes Open.
			SectionTag.Types tagType = transUnitITag.IsEmptyElement ? SectionTag.Types.Empty :
				(transUnitITag.NodeType == XmlNodeType.EndElement ? SectionTag.Types.Close : SectionTag.Types.Open);
			SectionTag tag = new SectionTag(tagType, transUnitITag.TagName);
			foreach (KeyValuePair<string, string> attr in transUnitITag.Attributes) {
				tag.Attributes.Add(new SectionAttribute(attr.Key, attr.Value));
			}
			return tag;
		}

		public static void WriteElementFromSectionTag(XmlTextWriter writer, SectionTag sectionTag) {
			switch (sectionTag.TagType) {
				case SectionTag.Types.Open:
					writer.WriteStartElement(sectionTag.Name);
					foreach (SectionAttribute attr in sectionTag.Attributes) {
						writer.WriteAttributeString(attr.Name, attr.Value);
					}
					break;
				case SectionTag.Types.Close:
					// WriteEndElement closes whichever element is innermost, so the Close tag's
					// own name is never compared with the open one.
					writer.WriteEndElement();
					break;
				case SectionTag.Types.Empty:
					writer.WriteStartElement(sectionTag.Name);
					foreach (SectionAttribute attr in sectionTag.Attributes) {
						writer.WriteAttributeString(attr.Name, attr.Value);
					}
					writer.WriteEndElement();
					break;
			}
		}

		/// <summary>
		/// A non-empty start leaves its element open, an end node closes the innermost open
		/// element, and an empty element is written whole; any other node type writes nothing.
		/// </summary>
		public static void WriteElementFromTransUnitITag(XmlTextWriter writer, TransUnitITag tag) {
			if (tag.NodeType == XmlNodeType.Element && !tag.IsEmptyElement) {
				writer.WriteStartElement(tag.TagName);
				foreach (KeyValuePair<string, string> attr in tag.Attributes) {
					writer.WriteAttributeString(attr.Key, attr.Value);
				}
			}
			if (tag.NodeType == XmlNodeType.EndElement) {
				writer.WriteEndElement();
			}
			if (tag.IsEmptyElement) {
				writer.WriteStartElement(tag.TagName);
				foreach (KeyValuePair<string, string> attr in tag.Attributes) {
					writer.WriteAttributeString(attr.Key, attr.Value);
				}
				writer.WriteEndElement();
			}
		}
    }
}
