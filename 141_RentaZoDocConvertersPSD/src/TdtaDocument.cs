/*
 * Parses a byte buffer into a node tree under a "/TDTA" root and writes it back as text, binary or
 * XML. The document type picks the framing: Txt2 writes the root's children bare, while Tdta wraps
 * them in "<<" and ">>" and, on binary export, appends any bytes the parser left over. Binary
 * export writes the padding string first, so SetPadding must be called before Export to take
 * effect. For any other type, Export writes only the padding and WriteIndented writes nothing.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.IO.Abstractions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.PSD
{
    public class TdtaDocument
    {
        private IFileSystem fileSystem;

        public TdtaNode Root;
        private readonly TdtaDocumentType documentType;

        private string padding;

        /// <summary>
        /// Holds the bytes left after the root node is parsed; it stays null when parsing used them
        /// all, and it is exported only for Tdta documents.
        /// </summary>
        private readonly byte[] afterData;

        public TdtaDocument(byte[] bytes, TdtaDocumentType tdta)
        {
            fileSystem = DocConverterFileSystem.Default;
            padding = "";
            this.documentType = tdta;
            MemoryStream ms = new MemoryStream(bytes);
            ms.Position = 0;
            using (TdtaReader reader = new TdtaReader(ms))
            {
                Root = new TdtaNode(null, reader, "/TDTA", true);
                if (!reader.EndOfStream)
                {
                    // Trailing bytes are kept and written back after the closing " >>" on binary
                    // export.
                    afterData = reader.ReadBytes((int)reader.BytesToEnd);
                }
            }
        }

        /// <summary>
        /// Builds a run of spaces, e.g. 3 gives three spaces, while zero or a negative count gives
        /// an empty string.
        /// </summary>
        public void SetPadding(int paddinglength)
        {
            this.padding = "";
            for (int i = 0; i < paddinglength; i++)
            {
                this.padding += " ";
            }
        }

        public void WriteIndented(string filename)
        {
            using (System.IO.Abstractions.FileSystemStream stream = fileSystem.File.Create(filename))
            using (TextWriter textWriter = new StreamWriter(stream))
            using (IndentedTextWriter writer = new IndentedTextWriter(textWriter))
            {
                writer.Indent = 0;
                if (this.documentType == TdtaDocumentType.Txt2)
                {
                    foreach (TdtaNode child in Root.Children)
                    {
                        child.Write(writer);
                    }
                }
                else if (this.documentType == TdtaDocumentType.Tdta)
                {
                    // Indented text closes with ">>" and no space, while binary Export writes "
                    // >>" and the trailing bytes.
                    writer.Write("\n\n<<");
                    foreach (TdtaNode child in Root.Children)
                    {
                        child.Write(writer);
                    }

                    writer.Flush();
                    writer.Write(">>");
                }
            }
        }
        public void Export(BEBinaryWriter writer)
        {
            writer.WriteString(padding);
            if (this.documentType == TdtaDocumentType.Txt2)
            {
                foreach (TdtaNode child in Root.Children)
                {
                    child.Export(writer);
                }
            }
            else if (this.documentType == TdtaDocumentType.Tdta)
            {
                writer.WriteString("\n\n<<");
                foreach (TdtaNode child in Root.Children)
                {
                    child.Export(writer);
                }

                writer.Flush();
                writer.WriteString(" >>");
                if (afterData != null)
                {
                    writer.Write(afterData);
                }
            }
        }

        /// <summary>
        /// Creates the file or truncates an existing one.
        /// </summary>
        public void Export(string filename)
        {
            using (System.IO.Abstractions.FileSystemStream fs = fileSystem.FileStream.New(filename, FileMode.Create))
            using (BEBinaryWriter writer = new BEBinaryWriter(fs))
            {
                Export(writer);
            }
        }

        public void WriteXml(string filename)
        {
            // CheckCharacters is off so node text with characters invalid in XML does not make the
            // writer throw.
            using (System.IO.Abstractions.FileSystemStream stream = fileSystem.File.Create(filename))
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings() { Indent = true, CheckCharacters = false }))
            {
                Root.WriteXml(writer);
            }
        }

        /// <summary>
        /// Returns null for an empty path but an empty list when nothing matches; only root
        /// children named like the first element are searched, and they continue from path index 1.
        /// </summary>
        public List<TdtaNode> FindNodesOnPath(List<string> cspath)
        {
            if (cspath.Count == 0)
            {
                return null;
            }
            List<TdtaNode> nodes = new List<TdtaNode>();
            string name = cspath[0];
            foreach (TdtaNode child in Root.Children)
            {
                if (name == child.Name)
                {
                    child.FindNodesOnPath(cspath, nodes, 1);
                }
            }

            return nodes;
        }

        /// <summary>
        /// Produces the same bytes as Export(writer), collected in memory; ToArray still works
        /// after the writer disposes the stream.
        /// </summary>
        public byte[] GetPayloadBytes()
        {
            MemoryStream memoryStream = new MemoryStream();
            using (BEBinaryWriter writer = new BEBinaryWriter(memoryStream))
            {
                this.Export(writer);
            }
            return memoryStream.ToArray();
        }
    }
}
