using System.Xml;

namespace RentaZo.DocConverters.WPMLXLIFF {
    /// <summary>
    /// One piece of a trans-unit's content (in no part; written from its implementations): its text as the export writes
    /// it back, and the node it was read from.
    /// </summary>
    public interface ITransUnitPiece {
        string TargetText { get; }
        XmlNodeType NodeType { get; }
    }
}
