/*
 * Immutable holder for a piece of text outside trans units and its XML node type, both set once in
 * the constructor and exposed read-only through ITransUnitPiece.
 */
using System.Xml;

namespace RentaZo.DocConverters.WPMLXLIFF {
    internal class NonTransUnitPiece : ITransUnitPiece {
        private string targetText;
        public string TargetText {
            get { return this.targetText; }
        }

        private XmlNodeType nodeType;
        public XmlNodeType NodeType {
            get { return this.nodeType; }
        }

        public NonTransUnitPiece(string text, XmlNodeType nodeType) {
            this.targetText = text;
            this.nodeType = nodeType;
        }
    }
}
