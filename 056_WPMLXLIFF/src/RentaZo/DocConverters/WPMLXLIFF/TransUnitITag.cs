/*
 * Captures one XML node of a trans unit from a WPMLXLIFFTextReader: its node type, emptiness, name
 * and attributes, plus the owning trans unit id. ITagHelper can later replay it from these.
 */
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.WPMLXLIFF {
    public class TransUnitITag : ITransUnitPiece {
        private string targetText;
        public string TargetText {
            get { return this.targetText; }
        }

        private XmlNodeType nodeType;
        public XmlNodeType NodeType {
            get { return this.nodeType; }
        }
        private bool isEmpty;
        public bool IsEmptyElement {
            get { return isEmpty; }
        }

        public readonly string TagName;
        public readonly Dictionary<string, string> Attributes;
        public readonly string TransUnitId;

        /// <summary>
        /// Attributes are read by moving over them, then MoveToElement puts the reader back on the
        /// element so the caller's next read continues from the right place.
        /// </summary>
        public TransUnitITag(WPMLXLIFFTextReader reader, string transUnitId) {
            nodeType = reader.NodeType;
            isEmpty = reader.IsEmptyElement;
            TagName = reader.Name;
            TransUnitId = transUnitId;
            Attributes = new Dictionary<string, string>();
            while (reader.MoveToNextAttribute())
                Attributes.Add(reader.Name, reader.Value);
            reader.MoveToElement();
        }
    }
}
