using System.Collections.Immutable;
namespace RentaZo.NGTB.Tbx;

/// <summary>A summary of an import pass.</summary>
/// <param name="EntriesRead">Entries added to the target term base.</param>
/// <param name="EntriesSkipped">Entries that failed validation and were skipped.</param>
/// <param name="MetaDefinitionsAdded">New meta definitions written back into the target's MetaData.</param>
/// <param name="Schema">What the header said.</param>
/// <param name="Warnings">Everything the reader warned about, in file order.</param>
public sealed record TbxImportResult(
    int EntriesRead,
    int EntriesSkipped,
    int MetaDefinitionsAdded,
    TbxSchema Schema,
    ImmutableArray<TbxWarning> Warnings);
