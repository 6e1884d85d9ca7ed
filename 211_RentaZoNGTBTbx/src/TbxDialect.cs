namespace RentaZo.NGTB.Tbx;

/// <summary>
/// Which TBX dialect a document is, or which one to target.
/// </summary>
public enum TbxDialect
{
    /// <summary>TBX v2.</summary>
    V2,

    /// <summary>TBX v3.0 with the core dialect and the <c>TBX-Min</c> custom item definitions.</summary>
    V3Min,

    /// <summary>TBX v3.0 with the core dialect and both custom item definition sets (<c>TBX-Min</c> and <c>TBX-Core</c>).</summary>
    V3Core,

    /// <summary>TBX v3.0 with the <c>basic</c> dialect.</summary>
    V3Basic,
}
