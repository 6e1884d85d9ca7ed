// Written from its caller (MXLIFFImporter.ReadContent); no part held it. A group is copied to the skeleton node by node
// and each trans-unit in it is handed to MXLIFFTransUnitImporter, which gives one section a unit.
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace RentaZo.DocConverters.MXLIFF
{
    public static class MXLIFFGroupProcessor
    {
        /// <summary>
        /// Consumes the group element the reader stands on (its start tag through its end tag) and leaves the reader on the
        /// node after it. Each trans-unit gets the next label number (labels are one-based) and the running part label; a
        /// note of the group is the key note of the units after it, a trans-unit's maxwidth its maximum length. Nested
        /// groups are processed the same way. The results carry the counters forward.
        /// </summary>
        public static List<TransUnitProcessingResult> HandleGroupTag(GroupProcessingOptions options)
        {
            var results = new List<TransUnitProcessingResult>();
            XmlTextReader reader = options.XmlReader;
            XmlTextWriter writer = options.Writer;
            int labelNumber = options.LabelNumber;
            int partLabel = options.PartLabel;
            string keyNote = "";

            options.PreviewCreator.WritePreviewFileUntilFirstReplaceableSpan(options.GroupId);
            MXLIFFConverterHelper.WriteOpenElement(reader, writer, true, null);
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return results;
            }

            int depth = reader.Depth;
            bool read = reader.Read();
            while (read && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element when reader.LocalName == "trans-unit":
                        int maxLength = 0;
                        string maxWidth = reader.GetAttribute("maxwidth");
                        if (maxWidth != null)
                        {
                            int.TryParse(maxWidth, NumberStyles.Integer, CultureInfo.InvariantCulture, out maxLength);
                        }
                        labelNumber++;
                        var tupo = new TransUnitProcessingOptions(reader, writer, options.TuWriter, options.PreviewCreator, options.Configuration,
                            options.MarkNumber, labelNumber, options.GroupId, partLabel, options.Level,
                            new Dictionary<string, string>(), new Dictionary<string, string>(), maxLength, keyNote);
                        TransUnitProcessingResult result = MXLIFFTransUnitImporter.HandleTransUnitTag(tupo);
                        results.Add(result);
                        labelNumber = result.CurrentLabelNumber;
                        partLabel = result.CurrentPartLabel;
                        // The unit was read to its end: the reader already stands on the next node.
                        continue;
                    case XmlNodeType.Element when reader.LocalName == "group":
                        var nested = new GroupProcessingOptions(reader, writer, options.TuWriter, options.PreviewCreator, options.Configuration,
                            options.MarkNumber, labelNumber, options.GroupId, partLabel, options.Level);
                        List<TransUnitProcessingResult> inner = HandleGroupTag(nested);
                        if (inner.Count > 0)
                        {
                            results.AddRange(inner);
                            labelNumber = inner[inner.Count - 1].CurrentLabelNumber;
                            partLabel = inner[inner.Count - 1].CurrentPartLabel;
                        }
                        continue;
                    case XmlNodeType.Element when reader.LocalName == "note":
                        MXLIFFConverterHelper.WriteOpenElement(reader, writer, false, null);
                        keyNote = reader.ReadElementContentAsString();
                        writer.WriteString(keyNote);
                        writer.WriteFullEndElement();
                        // Reading the content left the reader on the node after the note.
                        continue;
                    case XmlNodeType.Element:
                        MXLIFFConverterHelper.WriteOpenElement(reader, writer, true, null);
                        break;
                    case XmlNodeType.EndElement:
                        writer.WriteFullEndElement();
                        break;
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        writer.WriteWhitespace(reader.Value);
                        break;
                    case XmlNodeType.CDATA:
                        writer.WriteCData(reader.Value);
                        break;
                    case XmlNodeType.Comment:
                        writer.WriteComment(reader.Value);
                        break;
                    default:
                        writer.WriteString(reader.Value);
                        break;
                }
                read = reader.Read();
            }
            writer.WriteFullEndElement();
            reader.Read();
            return results;
        }
    }
}
