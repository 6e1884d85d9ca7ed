/*
 * Records how a PO file is encoded, whether it starts with a byte order mark, and which line
 * terminator it uses. It keeps these in a PoExportInfo.xml file inside a given folder. GetEncoding
 * fills the encoding and BOM flag from the file's bytes. WriteDataToFile saves the three values,
 * and ReadDataFromFile restores them, setting EncodingFileFound to false when no info file exists.
 * Until one of these runs, the BOM flag is true, the terminator is CRLF and the encoding is null.
 * All file access goes through the IFileSystem taken from DocConverterFileSystem.Default.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.POFilter
{
    class PoExportInfo
    {
        private const string infoFileName = "PoExportInfo.xml";
        private const string poExportInfoElement = "PoExportInfo";
        private const string encodingElement = "Encoding";
        private const string bodynameAttribute = "BodyName";
        private const string bomAttribute = "HasBOM";
        private const string lineTerminatorElement = "LineTerminator";
        private const string terminatorStringAttribute = "NewLineString";

        private readonly IFileSystem fileSystem;
        Encoding fileEncoding;
        bool hasBOM = true;        
        /// <summary>
        /// Turns false only in ReadDataFromFile when the info file is absent; nothing here sets it
        /// back to true.
        /// </summary>
        bool encodingFileFound = true;
        string lineTerminator = "\r\n";

        public PoExportInfo()
        {
            this.fileSystem = DocConverterFileSystem.Default;
        }

        public Encoding FileEncoding
        {
            get { return this.fileEncoding; }
        }

        public bool HasBOM
        {
            get { return this.hasBOM; }
        }

        public bool EncodingFileFound
        {
            get { return this.encodingFileFound; }
        }

        public string LineTerminator
        {
            get
            {
                return this.lineTerminator;
            }
            set
            {
                // Only CRLF and LF are accepted; any other value throws and leaves the terminator
                // unchanged.
                if (value != "\r\n" && value != "\n")
                    throw new Exception("Invalid line terminator!");
                this.lineTerminator = value;
            }
        }

        /// <summary>
        /// Returns the encoding of the file at filepath and also stores it in FileEncoding. If
        /// DetermineEncodingByBOM returns a name, the encoding is looked up by that name and the
        /// BOM flag is left as it was. Otherwise the flag is cleared, and the encoding comes from a
        /// StreamReader probe mapped to a form without preamble.
        /// </summary>
        public System.Text.Encoding GetEncoding(string filepath)
        {
            string encoding;
            using (FileSystemStream stream = this.fileSystem.File.OpenRead(filepath))
            {
                encoding = RentaZoXmlReader.DetermineEncodingByBOM(stream);
            }
            if (!this.fileSystem.File.Exists(filepath))
                throw new Exception("Input file not found!");
            if (encoding != null)
            {
                this.fileEncoding = System.Text.Encoding.GetEncoding(encoding);
            }
            else
            {
                hasBOM = false;
                // The reader starts from UTF-8 and switches only if it sees a BOM. Read is needed
                // because CurrentEncoding is settled only once data has been read. With no BOM
                // found, it stays UTF-8, which maps to UTF-8 without preamble.
                StreamReader readStreamForDetection = new StreamReader(this.fileSystem.File.OpenRead(filepath), System.Text.Encoding.UTF8, true);
                readStreamForDetection.Read();
                System.Text.Encoding detectedEncoding = readStreamForDetection.CurrentEncoding;
                readStreamForDetection.Close();
                this.setEncodingWithoutBOM(detectedEncoding);
            }
            return this.fileEncoding;
        }

        /// <summary>
        /// Stores the preamble-free form of the given encoding, matched by BodyName. Code page
        /// 12000 becomes little-endian UTF-32 and 12001 big-endian UTF-32; UTF-8 and both UTF-16
        /// byte orders are matched too. Any other encoding, for example a single-byte code page, is
        /// stored as UTF-8 without BOM.
        /// </summary>
        private void setEncodingWithoutBOM(System.Text.Encoding encoding)
        {
            if (encoding.BodyName == System.Text.Encoding.GetEncoding(12000).BodyName)
            {
                this.fileEncoding = new UTF32Encoding(false, false);
            }
            else
                if (encoding.BodyName == System.Text.Encoding.GetEncoding(12001).BodyName)
            {
                this.fileEncoding = new UTF32Encoding(true, false);
            }
            else
                        if (encoding.BodyName == System.Text.Encoding.UTF8.BodyName)
            {
                this.fileEncoding = new UTF8Encoding(false);
            }
            else
                            if (encoding.BodyName == System.Text.Encoding.BigEndianUnicode.BodyName)
            {
                this.fileEncoding = new UnicodeEncoding(true, false);
            }
            else
                                if (encoding.BodyName == System.Text.Encoding.Unicode.BodyName)
            {
                this.fileEncoding = new UnicodeEncoding(false, false);
            }
            else
            {
                this.fileEncoding = new UTF8Encoding(false);
            }
        }

        /// <summary>
        /// Writes the info file into the folder path, deleting any existing one first. FileEncoding
        /// must already be set, since its BodyName is written. The result looks like
        /// &lt;PoExportInfo&gt;&lt;Encoding BodyName="utf-8" HasBOM="no"/&gt;&lt;LineTerminator
        /// NewLineString="..."/&gt;&lt;/PoExportInfo&gt;.
        /// </summary>
        public void WriteDataToFile(string path)
        {
            path = System.IO.Path.Combine(path, infoFileName);
            if (this.fileSystem.File.Exists(path))
            {
                this.fileSystem.File.Delete(path);
            }
            using (FileSystemStream fs = this.fileSystem.File.Create(path))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = System.Text.Encoding.UTF8;
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(fs, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(poExportInfoElement);
                    writer.WriteStartElement(encodingElement);
                    writer.WriteAttributeString(bodynameAttribute, this.fileEncoding.BodyName);
                    // Saved as "yes" or "no"; on reading, any value other than "yes" counts as no
                    // BOM.
                    writer.WriteAttributeString(bomAttribute, this.hasBOM ? "yes" : "no");
                    writer.WriteEndElement();
                    writer.WriteStartElement(lineTerminatorElement);
                    // With the default NewLineHandling, XmlWriter writes the CR and LF in this
                    // attribute as character references. Attribute-value normalization on reading
                    // then does not turn them into spaces.
                    writer.WriteAttributeString(terminatorStringAttribute, this.lineTerminator);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Restores the values from the info file in the folder path. A missing file sets
        /// EncodingFileFound to false and keeps every other value. A top-level element other than
        /// PoExportInfo throws ApplicationException. Non-element nodes, such as the XML
        /// declaration, are passed over.
        /// </summary>
        public void ReadDataFromFile(string path)
        {
            path = System.IO.Path.Combine(path, infoFileName);
            if (!this.fileSystem.File.Exists(path))
            {
                this.encodingFileFound = false;
                return;
            }
            using (FileSystemStream fs = this.fileSystem.File.OpenRead(path))
            {
                using (XmlReader reader = XmlReader.Create(fs))
                {
                    while (!reader.EOF)
                    {
                        reader.Read();
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                switch (reader.LocalName)
                                {
                                    case poExportInfoElement:
                                        this.readExportInfoElement(reader);
                                        break;
                                    default:
                                        throw new ApplicationException("Unexpected tag");
                                }
                                break;
                        }
                    }
                }
            }
        }

        private void readExportInfoElement(XmlReader reader)
        {
            // Handles child nodes until the PoExportInfo end tag or end of stream. Encoding and
            // LineTerminator may come in either order, and any other child element throws.
            while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == poExportInfoElement))
            {
                if (reader.EOF)
                {
                    break;
                }
                reader.Read();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case encodingElement:
                                this.readEncodingElement(reader);
                                break;
                            case lineTerminatorElement:
                                this.readLineTerminatorElement(reader);
                                break;
                            default:
                                throw new ApplicationException("Unexpected tag");
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Both attributes are required. With HasBOM "yes" the named encoding is used as is.
        /// Otherwise it goes through setEncodingWithoutBOM, so "utf-8" with "no" reads back as
        /// UTF-8 without preamble. An unknown name makes Encoding.GetEncoding throw
        /// ArgumentException.
        /// </summary>
        private void readEncodingElement(XmlReader reader)
        {
            // Returns the reader to the element itself in case it was left on an attribute.
            reader.MoveToElement();
            if (reader.LocalName != encodingElement)
            {
                throw new ApplicationException("Unexpected element");
            }
            if (reader.GetAttribute(bodynameAttribute) == null)
            {
                throw new ApplicationException("Bodyname attribute missing from Encoding tag.");
            }
            if (reader.GetAttribute(bomAttribute) == null)
            {
                throw new ApplicationException("HasBOM attribute missing from Encoding tag.");
            }
            this.hasBOM = reader.GetAttribute(bomAttribute) == "yes" ? true : false;
            if (!this.hasBOM)
            {
                this.setEncodingWithoutBOM(System.Text.Encoding.GetEncoding(reader.GetAttribute(bodynameAttribute)));
            }
            else
            {
                this.fileEncoding = System.Text.Encoding.GetEncoding(reader.GetAttribute(bodynameAttribute));
            }
        }

        private void readLineTerminatorElement(XmlReader reader)
        {
            reader.MoveToElement();
            // The value goes straight into the field, not through the LineTerminator setter, and
            // is null when NewLineString is missing.
            this.lineTerminator = reader.GetAttribute(terminatorStringAttribute);
        }
    }
}
