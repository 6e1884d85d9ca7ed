using System;

using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx;

/// <summary>
/// Knobs for reading a TBX or .xcs.
/// </summary>
public sealed class TbxOptions
{
    /// <summary>
    /// When true, malformed input throws <see cref="TbxFormatException"/> instead of surfacing as a
    /// <see cref="TbxWarning"/> in <see cref="TbxReader.Warnings"/>. Default false (warn-and-continue).
    /// </summary>
    public bool StrictValidation { get; init; }

    /// <summary>
    /// When true, entry-level metas with no matching meta definition on the term base are written
    /// out as Note entries on their term rather than being discarded. Default true.
    /// </summary>
    public bool SaveUnknownEntryMetasAsNotes { get; init; } = true;

    /// <summary>
    /// Author id to stamp on entries/terms whose own <c>transacGrp/transac</c> doesn't name one.
    /// Default <see cref="string.Empty"/>.
    /// </summary>
    public string DefaultAuthor { get; init; } = string.Empty;

    /// <summary>
    /// Hint for picking a dialect when the input is plain v2 TBX-Basic: <see cref="TbxDialectHint.PreferRentaZo"/>
    /// selects <see cref="TbxDialect.V2RentaZo"/>; <see cref="TbxDialectHint.Auto"/> selects plain v2.
    /// A real <c>martif</c> schema entry always overrides this.
    /// </summary>
    public TbxDialectHint DialectHint { get; init; }

    /// <summary>
    /// Last-resort fallback when the TBX carries no parseable schema entry and no caller supplied
    /// one. Null means the reader throws <see cref="TbxSchemaException"/> on such input rather than
    /// guess at the column layout.
    /// </summary>
    public TbxSchema? KnownSchema { get; init; }

    /// <summary>
    /// Resolves a picture/file <c>href</c> to the satellite reference the entry should store
    /// — the importer wires the term base's satellite writer behind it;
    /// <c>null</c> (the default) leaves picture refs unreferenced.
    /// </summary>
    public Func<string, SatelliteRef>? SatelliteImporter { get; init; }
}
