/*
 * Ordered list of pieces for one trans unit. The trans unit id and label id are fixed at
 * construction, while pieces can be added or cleared.
 */
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.WPMLXLIFF {
    internal class TransUnitPieceCollection {
        public readonly int LabelId;
        public readonly string TransUnitId;
        private List<ITransUnitPiece> transUnitPieces;
        public List<ITransUnitPiece> TransUnitPieces {
            get { return this.transUnitPieces; }
        }

        public void Add(ITransUnitPiece tup) {
            transUnitPieces.Add(tup);
        }

        public void AddRange(List<ITransUnitPiece> tups) {
            transUnitPieces.AddRange(tups);
        }

        public void ClearCollection() {
            transUnitPieces.Clear();
        }

        /// <summary>
        /// True only when there is at least one piece and every piece is a Text node or a
        /// TransUnitITag; an empty collection gives false.
        /// </summary>
        public bool IsTextTypeCollection() {
            if (transUnitPieces.Count == 0) {
                return false;
            }
            foreach (ITransUnitPiece tup in transUnitPieces) {
                if (tup.NodeType != XmlNodeType.Text && !(tup is TransUnitITag)) {
                    return false;
                }
            }
            return true;
        }

        public TransUnitPieceCollection(string transUnitId, int labelId) {
            this.TransUnitId = transUnitId;
            this.LabelId = labelId;
            this.transUnitPieces = new List<ITransUnitPiece>();
        }
    }
}
