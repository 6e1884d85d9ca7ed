namespace RentaZo.NGTB.Tbx;

/// <summary>
/// How a sidecar schema's declarations are reconciled with the source document's schema.
/// </summary>
public enum MetaDefinitionMergePolicy
{
    /// <summary>Merge incoming declarations with the existing ones by name.</summary>
    MergeByName = 0,

    /// <summary>Throw on a same-name, same-scope conflict.</summary>
    FailOnConflict = 1,

    /// <summary>Keep the new (sidecar) declaration; drop the existing one.</summary>
    Replace = 2,

    /// <summary>Keep the existing declaration; silently drop the incoming one.</summary>
    Ignore = 3,
}
