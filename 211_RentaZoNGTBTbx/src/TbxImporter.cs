using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx;

/// <summary>
/// Parses TBX into a term base, streaming entry by entry behind a bulk import session.
/// Meta definitions are reconciled with the target first.
/// </summary>
public static class TbxImporter
{
    /// <summary>Imports one TBX into <paramref name="termBase"/>.</summary>
    public static TbxImportResult Import(TermBase termBase, Stream tbx, TbxImportOptions? options = null) => Import(termBase, tbx, null, options);

    /// <summary>Imports from <paramref name="tbx"/> (+ an optional <paramref name="xcs"/>).</summary>
    public static TbxImportResult Import(TermBase termBase, Stream tbx, Stream? xcs, TbxImportOptions? options = null)
    {
        if (termBase is null) throw new ArgumentNullException(nameof(termBase));
        if (tbx is null) throw new ArgumentNullException(nameof(tbx));
        options ??= new TbxImportOptions();

        IBulkImportSession? session = null;
        // The importer lambda reads session through this accessor rather than capturing a value,
        // so it always sees the session currently open, including each replacement after a chunk
        // commit.
        var readOptions = WireSatelliteImporter(options, () => session);
        using var reader = new TbxReader(tbx, xcs, readOptions);
        var schema = reader.ReadHeader();
        // Meta definitions are reconciled before any entry is added, so a FailOnConflict throw
        // leaves entries untouched.
        var added = ReconcileMetaDefinitions(termBase, schema.MetaDefinitions, options.MetaMergePolicy);

        var count = 0;
        session = termBase.BulkImportSession();
        try
        {
            foreach (var entry in reader.ReadEntries(options.CancellationToken))
            {
                session.AddEntry(entry);
                count++;
                options.Progress?.Report(new TbxProgress(count, -1));
                // With CommitEvery 100 and 250 entries, commits happen at 100 and 200, and the
                // final Commit below takes the last 50.
                if (options.CommitEvery > 0 && count % options.CommitEvery == 0)
                {
                    session.Commit();
                    // The old session is disposed before the new one opens; if opening throws,
                    // finally disposes the already-disposed session again.
                    session.Dispose();
                    session = termBase.BulkImportSession();
                }
            }
            // Runs even when the entry count is an exact multiple of CommitEvery, committing an
            // empty session.
            session.Commit();
        }
        finally
        {
            session.Dispose();
        }

        var warnings = reader.Warnings.ToImmutableArray();
        // Skips are counted from warnings, so in strict mode a bad entry throws instead and
        // nothing is counted.
        var skipped = warnings.Count(w => w.Code == "SkippedTermEntry");
        return new TbxImportResult(count, skipped, added, schema, warnings);
    }

    /// <summary>
    /// Imports from a file, picking up a <c>.xcs</c> sitting next to it.
    /// </summary>
    public static TbxImportResult ImportFile(TermBase termBase, string tbxPath, TbxImportOptions? options = null)
    {
        using var tbx = File.OpenRead(tbxPath);
        var xcsPath = Path.ChangeExtension(tbxPath, ".xcs");
        if (File.Exists(xcsPath))
        {
            using var xcs = File.OpenRead(xcsPath);
            return Import(termBase, tbx, xcs, options);
        }
        return Import(termBase, tbx, null, options);
    }

    /// <summary>
    /// Folds the caller's bytes-oriented <see cref="TbxImportOptions.SatelliteSource"/> into the
    /// lazier <see cref="TbxOptions.SatelliteImporter"/> the reader consults: resolve the href,
    /// store the bytes, hand back the reference (or nothing).
    /// </summary>
    private static TbxOptions WireSatelliteImporter(TbxImportOptions options, Func<IBulkImportSession?> sessionAccessor)
    {
        var read = options.Read;
        if (read.SatelliteImporter is not null || options.SatelliteSource is null)
            return read;
        var source = options.SatelliteSource;
        Func<string, SatelliteRef> importer = name =>
        {
            var session = sessionAccessor(); // the session sits behind this lambda in Import()
            // Header parsing happens before the session exists, so a picture href met then gets no
            // satellite.
            if (session is null) return SatelliteRef.None;
            var resource = source(name);
            return resource is { } value ? session.StoreSatellite(value.Bytes, value.MediaType, name) : SatelliteRef.None;
        };
        return new TbxOptions
        {
            StrictValidation = read.StrictValidation,
            SaveUnknownEntryMetasAsNotes = read.SaveUnknownEntryMetasAsNotes,
            DefaultAuthor = read.DefaultAuthor,
            DialectHint = read.DialectHint,
            KnownSchema = read.KnownSchema,
            SatelliteImporter = importer,
        };
    }

    /// <summary>
    /// Brings the target term base's meta definitions in line with the import's:
    /// per the policy, write back the merged list with any new definitions (or the import's list
    /// for Replace). Returns how many new definitions were added.
    /// </summary>
    private static int ReconcileMetaDefinitions(TermBase termBase, ImmutableArray<MetaDefinition> incoming, MetaDefinitionMergePolicy policy)
    {
        if (policy == MetaDefinitionMergePolicy.Ignore)
            return 0;
        var existing = termBase.GetMetaDefinitions();
        var existingByKey = new Dictionary<(string, int), MetaDefinition>();
        foreach (var definition in existing)
            existingByKey[(definition.Name, (int)definition.Scope)] = definition;

        // Added is counted against the existing list before merging; under Replace it still counts
        // only names new to the target.
        var added = incoming.IsDefaultOrEmpty ? 0 : incoming.Select(d => (d.Name, (int)d.Scope)).Distinct().Count(k => !existingByKey.ContainsKey(k));

        List<MetaDefinition> merged;
        if (policy == MetaDefinitionMergePolicy.Replace)
            merged = incoming.IsDefaultOrEmpty ? new List<MetaDefinition>() : new List<MetaDefinition>(incoming);
        else
        {
            merged = new List<MetaDefinition>(existing);
            if (!incoming.IsDefaultOrEmpty)
            {
                foreach (var definition in incoming)
                {
                    var key = (definition.Name, (int)definition.Scope);
                    if (existingByKey.TryGetValue(key, out var current))
                    {
                        if (policy == MetaDefinitionMergePolicy.FailOnConflict && Conflicts(current, definition))
                            throw new InvalidOperationException(
                                $"TBX meta definition '{definition.Name}' (scope {definition.Scope}) conflicts with an existing definition in the term base.");
                        continue;
                    }
                    merged.Add(definition);
                    // Recording the key makes a duplicate within the incoming list be skipped
                    // instead of added twice.
                    existingByKey[key] = definition;
                }
            }
        }

        // Replace always saves, even an empty list, clearing existing definitions when the import
        // has none.
        if (added > 0 || policy == MetaDefinitionMergePolicy.Replace)
            termBase.SaveMetaDefinitions(merged);
        return added;
    }

    private static bool Conflicts(MetaDefinition a, MetaDefinition b)
    {
        if (a.Kind != b.Kind) return true;
        if (a.Kind == MetaKind.ValueSet)
        {
            if (a.AllowedValues.IsDefaultOrEmpty != b.AllowedValues.IsDefaultOrEmpty) return true;
            // Allowed values must match in order, so the same set in a different order counts as a
            // conflict.
            if (!a.AllowedValues.IsDefaultOrEmpty && !a.AllowedValues.SequenceEqual(b.AllowedValues)) return true;
        }
        return false;
    }
}
