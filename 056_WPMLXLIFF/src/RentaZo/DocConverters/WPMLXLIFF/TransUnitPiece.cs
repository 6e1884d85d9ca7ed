/*
 * Immutable piece of trans unit content: a text, the XML node type it came from, and an Origin
 * value of WPML or HTML, all fixed in the constructor.
 */
using System.Xml;

namespace RentaZo.DocConverters.WPMLXLIFF {
    internal class TransUnitPiece : ITransUnitPiece {
        public enum OriginType {
            WPML,
            HTML
        }

        private string targetText;
        public string TargetText {
            get { return this.targetText; }
        }

        private XmlNodeType nodeType;
        public XmlNodeType NodeType {
            get { return this.nodeType; }
        }

        public readonly OriginType Origin;

        public TransUnitPiece(string text, OriginType origin, XmlNodeType node) {
            this.targetText = text;
            this.Origin = origin;
            this.nodeType = node;
        }
    }
}
