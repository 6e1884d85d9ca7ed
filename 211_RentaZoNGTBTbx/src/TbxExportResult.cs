using System.Collections.Immutable;
namespace RentaZo.NGTB.Tbx;

/// <param name="EntriesWritten">Entries exported.</param>
/// <param name="Schema">The schema written (in <see cref="TbxExportOptions.Write"/>'s <c>WriteAs</c>).</param>
/// <param name="Warnings">Reserved for export-side findings; currently always empty.</param>
public sealed record TbxExportResult(
    int EntriesWritten,
    TbxSchema Schema,
    ImmutableArray<TbxWarning> Warnings);
