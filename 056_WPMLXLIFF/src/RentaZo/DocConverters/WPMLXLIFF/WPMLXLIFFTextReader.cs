using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverters.WPMLXLIFF {
    /// <summary>
    /// The reader of a WPML XLIFF trans-unit's content (in no part; written from its callers): an XML reader that
    /// resolves nothing outside the file and splits an element's content into pieces: text (plain text, and the
    /// HTML that WPML puts in CDATA), inline elements as tags, and what is neither (comments, processing instructions)
    /// kept as it is.
    /// </summary>
    public class WPMLXLIFFTextReader : XmlTextReader {
        public WPMLXLIFFTextReader(TextReader input)
            : base(input) {
            this.DtdProcessing = DtdProcessing.Ignore;
            this.XmlResolver = null;
            this.WhitespaceHandling = WhitespaceHandling.All;
        }

        /// <summary>
        /// The pieces of the content of the element the reader stands on, read up to its end.
        /// </summary>
        public List<ITransUnitPiece> ReadPieces(string transUnitId) {
            List<ITransUnitPiece> pieces = new List<ITransUnitPiece>();
            if (this.IsEmptyElement)
                return pieces;
            int depth = this.Depth;
            while (this.Read()) {
                if (this.NodeType == XmlNodeType.EndElement && this.Depth == depth)
                    break;
                switch (this.NodeType) {
                    case XmlNodeType.Text:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        pieces.Add(new TransUnitPiece(this.Value, TransUnitPiece.OriginType.WPML, XmlNodeType.Text));
                        break;
                    case XmlNodeType.CDATA:
                        pieces.Add(new TransUnitPiece(this.Value, TransUnitPiece.OriginType.HTML, XmlNodeType.Text));
                        break;
                    case XmlNodeType.Element:
                    case XmlNodeType.EndElement:
                        pieces.Add(new TransUnitITag(this, transUnitId));
                        break;
                    default:
                        pieces.Add(new NonTransUnitPiece(this.Value, this.NodeType));
                        break;
                }
            }
            return pieces;
        }
    }
}
