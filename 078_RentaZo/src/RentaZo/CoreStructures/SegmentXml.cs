using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Converts a segment to the XML markup the TM engine stores (and writes into TMX seg elements) and back.
    /// Text is escaped; an inline tag becomes bpt (open), ept (close) or ph (empty) holding the tag's own markup.
    /// Structural tags and formatting are not kept.
    /// </summary>
    public class SegmentXml
    {
        // Registered wire members (167 RegisterSegmentXml) of the stateful parser; this converter keeps no state in them.
        private StringBuilder sb; private SegmentBuilder segBuilder; private List<InlineTag> indexedItagList;
        private List<int> cfPosToIdxB, cfPosToIdxI, cfPosToIdxU, cfPosToIdxSub, cfPosToIdxSuper, inlineIndices, charFormats;
        private List<string> parseStack; private string inlineText, currentInlineTagName, currentString, currentAttrQuote;
        private InlineTagTypes currentInlineTagType; private bool currentTagIsClosing; private Dictionary<string, string> currentAttributes;

        public string Segment2Xml(Segment segment)
        {
            return toXml(segment.Text, segment.ITags);
        }

        /// <summary>
        /// The TMX seg element of the segment's final text (what the TMX exporter writes into a tuv).
        /// </summary>
        public string Segment2Xml(SegmentFinalView segment)
        {
            return "<seg>" + toXml(segment.Text, segment.ITags) + "</seg>";
        }

        private static string toXml(SegmentText text, InlineTag[] tags)
        {
            var sb = new StringBuilder();
            for (CharIndex i = new CharIndex(0); i.Value < text.Length; i += 1)
            {
                FormattedChar c = text[i];
                if (c.IsInlineTag)
                {
                    InlineTag tag = tags[text.GetInlineTagIndex(i)];
                    string attrs = string.Concat(tag.Attributes.Select(a => " " + a.Name + "=\"" + System.Security.SecurityElement.Escape(a.ValueString) + "\""));
                    string element = tag.TagType == InlineTagTypes.Open ? "bpt" : tag.TagType == InlineTagTypes.Close ? "ept" : "ph";
                    string markup = tag.TagType == InlineTagTypes.Close ? "</" + tag.Name + ">"
                        : "<" + tag.Name + attrs + (tag.TagType == InlineTagTypes.Empty ? "/>" : ">");
                    sb.Append("<" + element + ">" + escape(markup) + "</" + element + ">");
                }
                else if (!c.IsStructuralTag)
                {
                    sb.Append(escape(c.CharValue.ToString()));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Throws XmlException when the text is not such markup.
        /// </summary>
        public Segment Xml2Segment(string xml)
        {
            var sb = new SegmentBuilder();
            if (xml.StartsWith("<seg>") && xml.EndsWith("</seg>"))
            {
                xml = xml.Substring(5, xml.Length - 11);
            }
            using (var reader = XmlReader.Create(new StringReader("<seg>" + xml + "</seg>")))
            {
                reader.ReadStartElement("seg");
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string element = reader.LocalName;
                        InlineTagTypes type = element == "bpt" ? InlineTagTypes.Open : element == "ept" ? InlineTagTypes.Close : InlineTagTypes.Empty;
                        sb.AppendInlineTag(parseTag(type, reader.ReadElementContentAsString()));
                    }
                    else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
                    {
                        sb.AppendString(reader.Value);
                        reader.Read();
                    }
                    else
                    {
                        reader.Read();
                    }
                }
            }
            return sb.ToSegment();
        }

        /// <summary>
        /// The inline tag an encoded tag stands for (one bpt, ept or ph element holding the tag's markup, as this converter
        /// writes it); null when the text is not one such tag (177's RowByRowUpdater, for the tags a returned file encodes).
        /// </summary>
        public InlineTag ResolveInline(string encodedTag)
        {
            try
            {
                Segment seg = Xml2Segment(encodedTag);
                if (seg.ITags.Length == 1 && seg.Text.Length == 1)
                    return seg.ITags[0];
            }
            catch (XmlException)
            {
            }
            return null;
        }

        private static InlineTag parseTag(InlineTagTypes type, string markup)
        {
            if (type == InlineTagTypes.Close)
            {
                return new InlineTag(type, markup.Trim('<', '/', '>', ' '));
            }
            // The tag's markup is itself an element: read its name and attributes.
            using (var reader = XmlReader.Create(new StringReader(type == InlineTagTypes.Open ? markup.TrimEnd('>') + "/>" : markup)))
            {
                reader.MoveToContent();
                var attrs = new List<AttrValPair>();
                string name = reader.Name;
                while (reader.MoveToNextAttribute())
                {
                    attrs.Add(new AttrValPair(reader.Name, reader.Value));
                }
                return new InlineTag(type, name, attrs.ToArray());
            }
        }

        private static string escape(string s)
        {
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
