using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Runtime.CompilerServices;

using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx;

/// <summary>
/// Streams a term base out as TBX, one entry at a time.
/// Entries are read through a read session (honoring an optional user for data-sensitivity),
/// ordered by the sort language's key; picture <c>ref</c>s go to the
/// <see cref="TbxExportOptions.SatelliteSink"/> for the caller to store.
/// </summary>
public static class TbxExporter
{
    /// <summary>Exports <paramref name="termBase"/> into one TBX stream.</summary>
    public static TbxExportResult Export(TermBase termBase, Stream tbx, TbxExportOptions? options = null) => Export(termBase, tbx, null, options);

    /// <summary>
    /// Exports to <paramref name="tbx"/>, and for a V3 base also writes the sibling
    /// <paramref name="xcs"/> when the caller wants one (null = don't).
    /// </summary>
    public static TbxExportResult Export(TermBase termBase, Stream tbx, Stream? xcs, TbxExportOptions? options = null)
    {
        if (termBase is null) throw new ArgumentNullException(nameof(termBase));
        if (tbx is null) throw new ArgumentNullException(nameof(tbx));
        options ??= new TbxExportOptions();

        var languages = termBase.Info.Languages;
        // An explicit sort language wins; otherwise the first term base language, or empty when
        // the base has none.
        var sortLanguage = !string.IsNullOrEmpty(options.SortLanguage) ? options.SortLanguage
            : languages.IsDefaultOrEmpty ? string.Empty
            : languages[0];
        var schema = new TbxSchema(languages, ToImmutable(termBase.GetMetaDefinitions()), options.Write.WriteAs);

        // The read session must outlive the writer, because the satellite resolver built below
        // calls back into it while entries are written.
        using var read = options.User is { } user ? termBase.ReadSession(user) : termBase.ReadSession();
        var writeOptions = BuildWriteOptions(options, read);
        var written = 0;
        using (var writer = new TbxWriter(tbx, writeOptions))
        {
            // The counter ticks as the writer pulls each entry, so written is final only once
            // WriteAll has drained the stream; reading it before the writer is disposed would
            // undercount.
            writer.WriteAll(schema, Counting(read.Browse(BrowseQuery.All(sortLanguage)), () => written++),
                options.Progress, options.CancellationToken);
        }
        // The xcs is written after the TBX writer is disposed, and only for V3Basic; other
        // dialects ignore a supplied xcs stream.
        if (xcs is not null && options.Write.WriteAs == TbxDialect.V3Basic)
            TbxWriter.WriteXcs(xcs, schema);
        return new TbxExportResult(written, schema, ImmutableArray<TbxWarning>.Empty);
    }

    /// <summary>Exports to <paramref name="tbxPath"/>, plus a sibling <c>.xcs</c> for the dialect that needs one.</summary>
    public static TbxExportResult ExportFile(TermBase termBase, string tbxPath, TbxExportOptions? options = null)
    {
        options ??= new TbxExportOptions();
        using var tbx = File.Create(tbxPath);
        if (options.Write.WriteAs == TbxDialect.V3Basic)
        {
            // The xcs sits beside the TBX as "<name>.xcs".
            using var xcs = File.Create(Path.ChangeExtension(tbxPath, ".xcs"));
            return Export(termBase, tbx, xcs, options);
        }
        return Export(termBase, tbx, null, options);
    }

    /// <summary>
    /// Folds the caller's bytes-oriented <see cref="TbxExportOptions.SatelliteSink"/> into the writer's
    /// ref-oriented <see cref="TbxWriteOptions.SatelliteResolver"/>: fetch the resource, hand its bytes
    /// to the sink, and return the href it picks (or nothing).
    /// </summary>
    private static TbxWriteOptions BuildWriteOptions(TbxExportOptions options, IReadSession read)
    {
        var resolver = options.Write.SatelliteResolver;
        // A resolver already set on Write takes precedence and the sink is then never called.
        if (resolver is null && options.SatelliteSink is { } sink)
        {
            resolver = reference =>
            {
                var satellite = read.GetSatellite(reference);
                // A missing satellite yields null, which omits the picture ref rather than failing
                // the export.
                return satellite is null ? null : sink(reference, satellite.Bytes);
            };
        }
        return new TbxWriteOptions
        {
            WriteAs = options.Write.WriteAs,
            ExportPictures = options.Write.ExportPictures,
            Title = options.Write.Title,
            Description = options.Write.Description,
            SatelliteResolver = resolver,
        };
    }

    /// <summary>Pass-through that ticks once per item — keeps the lazy stream streaming.</summary>
    private static IEnumerable<T> Counting<T>(IEnumerable<T> source, Action tick)
    {
        foreach (var item in source) { tick(); yield return item; }
    }

    /// <summary>
    /// Reuses an ImmutableArray as-is to avoid copying; any other list is copied once.
    /// </summary>
    private static ImmutableArray<MetaDefinition> ToImmutable(IReadOnlyList<MetaDefinition> defs)
        => defs is ImmutableArray<MetaDefinition> array ? array : ImmutableArray.CreateRange(defs);
}
