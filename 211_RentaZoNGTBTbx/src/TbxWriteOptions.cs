using System;

using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx;

/// <summary>Knobs for writing a TBX or .xcs document.</summary>
public sealed class TbxWriteOptions
{
    /// <summary>
    /// The output dialect. Default <see cref="TbxDialect.V3Basic"/>.
    /// </summary>
    public TbxDialect WriteAs { get; init; } = TbxDialect.V3Basic;

    /// <summary>
    /// When true, picture satellites are exported with a file <c>ref</c> resolved by
    /// <see cref="SatelliteResolver"/>. Default false.
    /// </summary>
    public bool ExportPictures { get; init; }

    /// <summary>
    /// Resolves a picture/file SatelliteRef to the reference path the consumer will be
    /// able to resolve to that file's bytes (e.g. a sibling folder). The writer doesn't touch the
    /// bytes themselves.
    /// </summary>
    public Func<SatelliteRef, string?>? SatelliteResolver { get; init; }

    /// <summary>
    /// Written into the header's <c>fileDesc/titleStmt/title</c>.
    /// </summary>
    public string Title { get; init; } = string.Empty;

    /// <summary>
    /// Written into the header's <c>fileDesc/sourceDesc/p</c>.
    /// </summary>
    public string Description { get; init; } = string.Empty;
}
