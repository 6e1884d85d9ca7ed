using System.Collections.Immutable;

namespace RentaZo.NGTB.Model
{
    /// <summary>
    /// Definition of a custom meta.
    /// </summary>
    public sealed record MetaDefinition(
        string Name, MetaScope Scope,
        MetaKind Kind,
        string Description,
        bool ReadOnly, bool Unique, bool Required, 
        string DefaultValue,
        ImmutableArray<string> AllowedValues,
        int DeclarationId=0);
}
