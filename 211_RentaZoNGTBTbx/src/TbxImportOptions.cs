using System;
using System.Threading;

namespace RentaZo.NGTB.Tbx;

/// <summary>Import configuration.</summary>
public sealed class TbxImportOptions
{
    /// <summary>
    /// Parsing knobs — <see cref="TbxOptions.StrictValidation"/>, author defaults, the
    /// <see cref="TbxOptions.DialectHint"/> / <see cref="TbxOptions.KnownSchema"/> for a tool TBX
    /// with no <c>martif</c> schema entry.
    /// </summary>
    public TbxOptions Read { get; init; } = new();

    /// <summary>
    /// How the export's meta definitions ("metaDefs") are reconciled with the target term base
    /// before its entries are imported.
    /// </summary>
    public MetaDefinitionMergePolicy MetaMergePolicy { get; init; }

    /// <summary>
    /// Import in bulk chunks of this many entries, committing each chunk separately (bounded
    /// undo, progressive availability for a huge file). 0 (the default) commits once at the end.
    /// </summary>
    public int CommitEvery { get; init; }

    /// <summary>Reports <see cref="TbxProgress"/>.</summary>
    public IProgress<TbxProgress>? Progress { get; init; }

    /// <summary>Observed while reading entries.</summary>
    public CancellationToken CancellationToken { get; init; }

    /// <summary>
    /// Resolves picture <c>href</c>s to bytes to store as satellites in the target term base:
    /// given the href, return the bytes and a media type (null to skip). Without one, picture refs
    /// are left unreferenced.
    /// </summary>
    public Func<string, (byte[] Bytes, string MediaType)?>? SatelliteSource { get; init; }
}
