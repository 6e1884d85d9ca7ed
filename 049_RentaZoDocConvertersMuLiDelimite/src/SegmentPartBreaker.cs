/*
 * Records a whitespace-only run of text tied to a section index and a preceding label, and
 * round-trips such records through XML. Saving writes one SegmentPartBreaker element with two
 * integer attributes and a Text child. Loading walks a SegmentPartBreakers container and groups
 * the records by section index. The attributes must come before the Text child, because their
 * values are held in locals until the Text element arrives.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.MuLiDelimited
{
    public class SegmentPartBreaker
    {
        public int SectionIndex { get; private set; }
        public int PrecedingLabel { get; private set; }
        /// <summary>
        /// The setter is public, so the whitespace-only check holds only at construction.
        /// </summary>
        public string Text { get; set; }

        public SegmentPartBreaker(int sectionIndex, int precedingLabel, string text)
        {
            SectionIndex = sectionIndex;
            PrecedingLabel = precedingLabel;
            // Any character that CharType.IsWhiteSpace rejects throws; an empty string passes
            // because Any finds nothing.
            if (text.Any(c => !CharType.IsWhiteSpace(c)))
            {
                throw new Exception("This should be a whitespace-only string.");
            }
            Text = text;
        }

        public const string SegmentPartBreakerElement = "SegmentPartBreaker";
        public const string SectionIndexAttribute = "SectionIndex";
        public const string PrecedingLabelAttribute = "PrecedingLabel";
        public const string TextElement = "Text";

        public void SaveSegmentPartBreaker(XmlWriter writer)
        {
            writer.WriteStartElement(SegmentPartBreakerElement);

            writer.WriteAttributeString(SectionIndexAttribute, SectionIndex.ToString());
            writer.WriteAttributeString(PrecedingLabelAttribute, PrecedingLabel.ToString());

            writer.WriteStartElement(TextElement);
            writer.WriteString(Text);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// The reader must be on a SegmentPartBreakers start element, or an ArgumentException is
        /// thrown. An empty container returns an empty dictionary.
        /// </summary>
        public static Dictionary<int, List<SegmentPartBreaker>> LoadSegmentPartBreakers(XmlReader reader)
        {
            var sectionIndex = 0;
            var precedingLabel = 0;
            var segmentPartBreakers = new Dictionary<int, List<SegmentPartBreaker>>();

            if (reader.IsStartElement("SegmentPartBreakers"))
            {
                if (reader.IsEmptyElement)
                {
                    return segmentPartBreakers;
                }
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == SegmentPartBreakerElement)
                            {
                                // int.Parse throws if an attribute is missing or is not an
                                // integer.
                                sectionIndex = int.Parse(reader.GetAttribute(SectionIndexAttribute));
                                precedingLabel = int.Parse(reader.GetAttribute(PrecedingLabelAttribute));
                            }
                            else if (reader.Name == TextElement)
                            {
                                // Each Text element uses the indices of the most recent
                                // SegmentPartBreaker element, or 0 and 0 if none came before it.
                                // For example, two breakers with SectionIndex 3 both land in the
                                // list under key 3, in document order.
                                var segmentPartBreaker = new SegmentPartBreaker(sectionIndex, precedingLabel, reader.ReadElementContentAsString());
                                if (segmentPartBreakers.ContainsKey(sectionIndex))
                                {
                                    segmentPartBreakers[sectionIndex].Add(segmentPartBreaker);
                                }
                                else
                                {
                                    segmentPartBreakers[sectionIndex] = new List<SegmentPartBreaker> { segmentPartBreaker };
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // End elements with other names, such as each SegmentPartBreaker's
                            // end, are passed over.
                            if (reader.Name == "SegmentPartBreakers")
                            {
                                return segmentPartBreakers;
                            }
                            break;
                    }
                }
            }
            else
            {
                throw new ArgumentException("The XmlReader's current node should be an SegmentPartBreakersElement node.");
            }
            // This is reached only if the input ends before the container's end element.
            return segmentPartBreakers;
        }
    }
}
