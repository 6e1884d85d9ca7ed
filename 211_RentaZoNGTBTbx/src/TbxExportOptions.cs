using System;
using System.Threading;

namespace RentaZo.NGTB.Tbx;

/// <summary>Export configuration. Immutable via init-only properties so a single instance can seed multiple exports.</summary>
public sealed class TbxExportOptions
{
    /// <summary>Output format and naming options. Defaults to TBX-Basic v3 with no satellites.</summary>
    public TbxWriteOptions Write { get; init; } = new();

    /// <summary>
    /// The session user for data-sensitivity filtering of the export. Null exports at rest
    /// (<see cref="TermBase.ReadSession()"/>) — appropriate for an owner-side export.
    /// </summary>
    public SessionUser? User { get; init; }

    /// <summary>
    /// Where resolved picture/file payloads go: given the entry's <see cref="Model.SatelliteRef"/>
    /// and the bytes, return the <c>href</c> to write in the TBX (e.g. a relative path the
    /// caller wrote bytes to). Returning null, or leaving this null, omits the picture
    /// <c>ref</c>. Only used when <see cref="TbxWriteOptions.SatelliteResolver"/> is not set.
    /// </summary>
    public Func<Model.SatelliteRef, ReadOnlyMemory<byte>, string?>? SatelliteSink { get; init; }

    /// <summary>
    /// The language used to ORDER the exported entries (backend sort key). Defaults to the
    /// term base's first language.
    /// </summary>
    public string SortLanguage { get; init; } = string.Empty;

    /// <summary>Reports <see cref="TbxProgress"/> periodically.</summary>
    public IProgress<TbxProgress>? Progress { get; init; }

    /// <summary>Passed on to the writer.</summary>
    public CancellationToken CancellationToken { get; init; }
}
