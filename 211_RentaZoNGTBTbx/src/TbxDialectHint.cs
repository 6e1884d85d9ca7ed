namespace RentaZo.NGTB.Tbx;

/// <summary>
/// What a reader should assume about which TBX revision a document is.
/// </summary>
public enum TbxDialectHint
{
    /// <summary>Detect the revision from the document.</summary>
    Auto,

    /// <summary>Assume TBX v2.</summary>
    V2,

    /// <summary>Assume TBX v3.0.</summary>
    V3,
}
