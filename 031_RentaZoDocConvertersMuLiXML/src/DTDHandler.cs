/*
 * Stores the line, the column and the text of a document's DOCTYPE in dtdInfo.xml and reads them
 * back. The DTD text is kept as CDATA inside an element marked xml:space preserve. When the file
 * is missing, reading yields line and column -1 and an empty DTD.
 */
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiXML
{
    public class DTDHandler
    {
        public const string FileName = "dtdInfo.xml";

        /// <summary>
        /// Line and Column are written as attributes of the DTD element, and the DTD text as CDATA
        /// inside its DOCTYPE child.
        /// </summary>
        public static void WriteDTDInXml(string path, int line, int column, string dtd)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;

            using (Stream fs = fileSystem.File.Create(path))
            using (XmlTextWriter xmlWriter = new XmlTextWriter(fs, Encoding.UTF8))
            {
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("DTD");
                xmlWriter.WriteAttributeString("Line", line.ToString());
                xmlWriter.WriteAttributeString("Column", column.ToString());
                xmlWriter.WriteStartElement("DOCTYPE");
                xmlWriter.WriteAttributeString("xml:space", "preserve");
                xmlWriter.WriteCData(dtd);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
            }
        }

        /// <summary>
        /// Takes Line and Column from the DTD element's attributes and the DTD text from the node
        /// right after the DOCTYPE start tag. If the file holds several DTD elements, the last one
        /// wins.
        /// </summary>
        public static XmlCommon.DTDInfo ReadDTDFromXml(string path)
        {
            XmlCommon.DTDInfo dtdResult = default(XmlCommon.DTDInfo);
            int line = -1;
            int column = -1;
            string dtd = "";

            if (!DocConverterFileSystem.Default.File.Exists(path))
            {
                dtdResult.Line = line;
                dtdResult.Column = column;
                dtdResult.DTD = dtd;
                return dtdResult;
            }

            using (var fs = DocConverterFileSystem.Default.File.OpenRead(path))
            using (XmlTextReader xmlReader = new XmlTextReader(fs))
            {
                xmlReader.XmlResolver = null;
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "DTD")
                    {
                        line = int.Parse(xmlReader.GetAttribute("Line"));
                        column = int.Parse(xmlReader.GetAttribute("Column"));

                        // Reads on until the DTD end tag, so the DOCTYPE text is found wherever it
                        // sits inside the element.
                        while (xmlReader.NodeType != XmlNodeType.EndElement || xmlReader.Name != "DTD")
                        {
                            xmlReader.Read();
                            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "DOCTYPE")
                            {
                                xmlReader.Read();
                                dtd = xmlReader.Value;
                            }
                        }
                    }
                }
            }

            dtdResult.Line = line;
            dtdResult.Column = column;
            dtdResult.DTD = dtd;
            return dtdResult;
        }

        public static string CreateFilePath(string folder)
        {
            return Path.Combine(folder, DTDHandler.FileName);
        }
    }
}
