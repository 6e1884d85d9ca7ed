using System.Collections.Immutable;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx;

/// <summary>What a TBX header says: the languages, the meta definitions and the dialect.</summary>
public sealed record TbxSchema(
    ImmutableArray<string> Languages,
    ImmutableArray<MetaDefinition> MetaDefinitions,
    TbxDialect Dialect);
