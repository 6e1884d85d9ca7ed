using System.Collections;
using System.Xml;

namespace RentaZo.DocConverters.TTX
{
    /// <summary>
    /// Copies the node a reader stands on to a writer, and reads and writes an element's attributes as two parallel
    /// lists (names and values); the TTX filter's managers share one. 105's RentaZo.Common.Utils.XmlHelper is another
    /// class (it reads settings files).
    /// </summary>
    public class XmlHelper
    {
        private readonly XmlTextReader reader;
        private readonly XmlTextWriter writer;

        public XmlHelper(XmlTextReader reader, XmlTextWriter writer)
        {
            this.reader = reader;
            this.writer = writer;
        }

        /// <summary>Writes the current node (an element's start with its attributes, or its end) without moving on.</summary>
        public void writeXmlNode()
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    bool empty = reader.IsEmptyElement;
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    writer.WriteAttributes(reader, true);
                    reader.MoveToElement();
                    if (empty)
                    {
                        writer.WriteEndElement();
                    }
                    break;
                case XmlNodeType.EndElement:
                    writer.WriteFullEndElement();
                    break;
                case XmlNodeType.Text:
                    writer.WriteString(reader.Value);
                    break;
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
                    break;
                case XmlNodeType.CDATA:
                    writer.WriteCData(reader.Value);
                    break;
                case XmlNodeType.EntityReference:
                    writer.WriteEntityRef(reader.Name);
                    break;
                case XmlNodeType.Comment:
                    writer.WriteComment(reader.Value);
                    break;
                case XmlNodeType.ProcessingInstruction:
                case XmlNodeType.XmlDeclaration:
                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
                    break;
                case XmlNodeType.DocumentType:
                    writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"), reader.GetAttribute("SYSTEM"), reader.Value);
                    break;
            }
        }

        /// <summary>Reads the current element's attributes into the lists; the reader stays on the element.</summary>
        public void readAllAttributes(ref ArrayList names, ref ArrayList values)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    names.Add(reader.Name);
                    values.Add(reader.Value);
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
        }

        public void writeAllAttributes(ArrayList names, ArrayList values)
        {
            for (int i = 0; i < names.Count; i++)
            {
                writer.WriteAttributeString((string)names[i], (string)values[i]);
            }
        }
    }

    /// <summary>The data type a TTX's UserSettings name (DataType), as far as the export tells them apart.</summary>
    public enum TTXDocumentType
    {
        Other,
        HTML,
        RTF
    }
}
