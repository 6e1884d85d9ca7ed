/*
 * Implements IOfflineSyncSerializer on top of the legacy package format by converting V2 entries
 * and checkpoints to and from TBEntry and OfflineInfo. Each Write method converts the package, has
 * TransmissionContainer write it to a temporary file, and zips that file to the target path. Each
 * Read method unzips to a temporary file, reads it back through TransmissionContainer and converts
 * the result. On both paths the temporary file is deleted in a finally block. The meta schema and
 * legacy meta definitions come from the optional termbase; they are loaded on first use, cached,
 * and stay null when no termbase was given.
 */
#pragma warning disable CS0618 // Legacy TB types deprecated — bridge code
using System;
using System.Collections.Generic;
using System.IO;
using Bridarix.Utils;
using RentaZo.NGTB;
using RentaZo.NGTB.LegacyApi;
using static RentaZo.NGTB.LegacyApi.Internal.MetaConversion;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.OfflineSync;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi.OfflineSync;

/// <summary>
/// Bridge-side implementation of <see cref="IOfflineSyncSerializer"/>.
/// Stores construct, upload and download packages in the legacy package
/// format, converting between V2 <see cref="Entry"/> / <see cref="OfflineCheckpoint"/>
/// objects and the legacy <c>TBEntry</c> / <c>OfflineInfo</c> types.
/// </summary>
public sealed class LegacyOfflineSyncSerializer : IOfflineSyncSerializer
{
    private readonly ITermBase? _tb;
    private MetaSchema? _metaSchema;
    /// <summary>
    /// The load flags are kept apart from the cached values, so a null result, as when no termbase
    /// is supplied, is also cached and never reloaded.
    /// </summary>
    private bool _metaSchemaLoaded;
    private TBMetaDefinitionData? _legacyMetaDefs;
    private bool _legacyMetaDefsLoaded;

    public LegacyOfflineSyncSerializer(ITermBase? tb = null)
    {
        _tb = tb;
    }

    private MetaSchema? MetaSchema()
    {
        if (!_metaSchemaLoaded)
        {
            // The termbase's meta definitions are read only once; later calls return this cached
            // schema, so this instance does not see definitions that change afterwards.
            _metaSchema = _tb is null ? null : Internal.MetaConversion.MetaSchema.From(_tb.GetMetaDefinitions());
            _metaSchemaLoaded = true;
        }
        return _metaSchema;
    }

    private TBMetaDefinitionData? LegacyMetaDefs()
    {
        if (!_legacyMetaDefsLoaded)
        {
            if (_tb is not null)
            {
                var list = new List<TBMetaDefinition>();
                foreach (var d in _tb.GetMetaDefinitions())
                    list.Add(Conversion.ToTbMetaDef(d));
                // Each V2 meta definition is converted to its legacy form, and the resulting
                // TBMetaDefinitionData is the one passed to every TransmissionContainer call.
                _legacyMetaDefs = new TBMetaDefinitionData(list);
            }
            _legacyMetaDefsLoaded = true;
        }
        return _legacyMetaDefs;
    }

    public void WriteConstructPackage(string filePath, ConstructPackage package)
    {
        // The container always writes to a temporary file first, and only the zipped result goes
        // to filePath; the temporary file is removed whether or not packing succeeds.
        string tempFile = TempPathHelper.GetTempFileNameC();
        try
        {
            var legacyEntries = ToLegacyEntries(package.Entries);
            TransmissionContainer.WriteConstructPackage(
                tempFile, ToLegacyInfo(package.Checkpoint), legacyEntries, LegacyMetaDefs());
            ZipPackage.Pack(filePath, tempFile);
        }
        finally { TryDelete(tempFile); }
    }

    public ConstructPackage ReadConstructPackage(string filePath)
    {
        // Unpack returns the path of the extracted temporary file, and this method deletes that
        // file once reading has finished.
        string tempFile = ZipPackage.Unpack(filePath);
        try
        {
            var (info, entries) = TransmissionContainer.ReadConstructPackage(tempFile, LegacyMetaDefs());
            return new ConstructPackage(ToCheckpoint(info), ToV2Entries(entries));
        }
        finally { TryDelete(tempFile); }
    }

    public void WriteUploadPackage(string filePath, UploadPackage package)
    {
        string tempFile = TempPathHelper.GetTempFileNameC();
        try
        {
            var schema = MetaSchema();
            var info = new OfflineInfo
            {
                CheckoutServerTime = package.CheckoutServerTime,
                MasterGuid         = package.MasterGuid ?? string.Empty,
                FirstNewEntryId    = package.FirstNewEntryId > 0 ? (uint)package.FirstNewEntryId : 0u,
            };

            var modifiedEntries = new List<(TBEntry Ancestor, TBEntry Modified)>(package.ModifiedEntries.Count);
            for (int i = 0; i < package.ModifiedEntries.Count; i++)
            {
                var modified = Conversion.ToTbEntry(package.ModifiedEntries[i], schema);
                // When there is no ancestor at index i, the modified entry is used as its own
                // ancestor, so every modified entry is still written as a pair.
                var ancestor = package.ModifiedAncestors != null && i < package.ModifiedAncestors.Count
                    ? package.ModifiedAncestors[i]
                    : package.ModifiedEntries[i];
                modifiedEntries.Add((Conversion.ToTbEntry(ancestor, schema), modified));
            }
            var newEntries     = ToLegacyEntries(package.NewEntries);
            var deletedEntries = new List<TBEntry>(package.DeletedIds.Count);
            for (int i = 0; i < package.DeletedIds.Count; i++)
            {
                // A deleted entry is written as its ancestor when one exists at the same index;
                // otherwise an empty entry carrying only the deleted ID is written.
                if (package.DeletedAncestors != null && i < package.DeletedAncestors.Count)
                    deletedEntries.Add(Conversion.ToTbEntry(package.DeletedAncestors[i], schema));
                else
                    deletedEntries.Add(new TBEntry().CloneWithID(package.DeletedIds[i]));
            }

            TransmissionContainer.WriteUploadPackage(
                tempFile, info, modifiedEntries, newEntries, deletedEntries, LegacyMetaDefs());
            ZipPackage.Pack(filePath, tempFile);
        }
        finally { TryDelete(tempFile); }
    }

    public UploadPackage ReadUploadPackage(string filePath)
    {
        string tempFile = ZipPackage.Unpack(filePath);
        try
        {
            var (info, modifiedPairs, newEntries, deletedEntries) =
                TransmissionContainer.ReadUploadPackage(tempFile, LegacyMetaDefs());

            var modifiedLegacy   = new List<RentaZo.NGTB.Model.Entry>(modifiedPairs.Count);
            var ancestorsLegacy  = new List<RentaZo.NGTB.Model.Entry>(modifiedPairs.Count);
            foreach (var (ancestor, modified) in modifiedPairs)
            {
                // Ancestors and modified entries are split into two parallel lists that keep the
                // same index for each pair.
                ancestorsLegacy.Add(ToV2EntryWithId(ancestor));
                modifiedLegacy.Add (ToV2EntryWithId(modified));
            }

            var deletedIds     = new List<int>(deletedEntries.Count);
            var deletedLegacy  = new List<RentaZo.NGTB.Model.Entry>(deletedEntries.Count);
            foreach (var e in deletedEntries)
            {
                // Deleted IDs are taken from the entries that were read, so the ID list and the
                // deleted-entry list line up by index.
                deletedIds.Add(e.ID);
                deletedLegacy.Add(ToV2EntryWithId(e));
            }

            IReadOnlyList<int> deletedIdsOut            = deletedIds;
            IReadOnlyList<RentaZo.NGTB.Model.Entry> modifiedOut  = modifiedLegacy;
            IReadOnlyList<RentaZo.NGTB.Model.Entry> newEntriesOut = ToV2Entries(newEntries);
            IReadOnlyList<RentaZo.NGTB.Model.Entry> deletedOut    = deletedLegacy;
            IReadOnlyList<RentaZo.NGTB.Model.Entry> ancestorsOut  = ancestorsLegacy;

            // Only CheckoutServerTime is taken from the read info; the returned package always has
            // an empty MasterGuid and a FirstNewEntryId of 0.
            return new UploadPackage(
                deletedIdsOut,
                modifiedOut,
                newEntriesOut,
                ancestorsOut,
                deletedOut,
                info.CheckoutServerTime,
                MasterGuid: "",
                FirstNewEntryId: 0);
        }
        finally { TryDelete(tempFile); }
    }

    public void WriteDownloadPackage(string filePath, DownloadPackage package)
    {
        string tempFile = TempPathHelper.GetTempFileNameC();
        try
        {
            List<(uint, uint)>?    reindexed    = null;
            List<uint>?  acknowledged = null;
            List<TBEntry>?    changed      = null;
            List<uint>?  deleted      = null;

            // Reindexed and acknowledged lists are passed as null when they are missing or empty.
            // Changed and deleted become null only when they are missing, so an empty list of
            // either is still written.
            if (package.Reindexed is not null && package.Reindexed.Count > 0)
            {
                reindexed = new List<(uint, uint)>(package.Reindexed.Count);
                foreach (var (o, n) in package.Reindexed)
                    reindexed.Add(((uint)o, (uint)n));
            }
            if (package.Acknowledged is not null && package.Acknowledged.Count > 0)
                acknowledged = ToUintList(package.Acknowledged);
            if (package.Changed is not null)
                changed = ToLegacyEntries(package.Changed);
            if (package.Deleted is not null)
                deleted = ToUintList(package.Deleted);

            TransmissionContainer.WriteDownloadPackage(
                tempFile,
                ToLegacyInfo(package.Checkpoint),
                reindexed,
                acknowledged,
                changed,
                deleted,
                LegacyMetaDefs());
            ZipPackage.Pack(filePath, tempFile);
        }
        finally { TryDelete(tempFile); }
    }

    public DownloadPackage ReadDownloadPackage(string filePath)
    {
        string tempFile = ZipPackage.Unpack(filePath);
        try
        {
            var (info, reindexed, acknowledged, changed, deleted) =
                TransmissionContainer.ReadDownloadPackage(tempFile, LegacyMetaDefs());

            List<(int, int)>?    reindexedOut    = null;
            // On read, empty reindexed or acknowledged lists come back as null. Changed and
            // deleted are null only when the container returned null for them.
            if (reindexed.Count > 0)
            {
                reindexedOut = new List<(int, int)>(reindexed.Count);
                foreach (var (o, n) in reindexed)
                    reindexedOut.Add(((int)o, (int)n));
            }
            IReadOnlyList<int>? acknowledgedOut = acknowledged.Count > 0 ? ToIntList(acknowledged) : null;
            IReadOnlyList<Entry>? changedOut = changed is null ? null : ToV2Entries(changed);
            IReadOnlyList<int>? deletedOut   = deleted is null ? null : ToIntList(deleted);

            return new DownloadPackage(
                ToCheckpoint(info),
                reindexedOut,
                acknowledgedOut,
                changedOut,
                deletedOut);
        }
        finally { TryDelete(tempFile); }
    }

    // -------------------------------------------------------------------
    // Type conversion helpers
    // -------------------------------------------------------------------

    private static OfflineInfo ToLegacyInfo(OfflineCheckpoint cp) =>
        new OfflineInfo
        {
            MasterGuid = cp.MasterGuid ?? string.Empty,
            FirstNewEntryId = (uint)cp.FirstNewEntryId,
            CheckoutServerTime = cp.CheckoutServerTime,
            Username = cp.Username ?? string.Empty,
            Privileges = (uint)cp.Privileges,
        };

    /// <summary>
    /// Reverses ToLegacyInfo, casting the unsigned ID and privilege fields back to int.
    /// </summary>
    private static OfflineCheckpoint ToCheckpoint(OfflineInfo info) =>
        new OfflineCheckpoint(
            info.MasterGuid,
            (int)info.FirstNewEntryId,
            info.CheckoutServerTime,
            info.Username,
            (int)info.Privileges);

    /// <summary>
    /// Every entry in the list is converted with the same cached meta schema.
    /// </summary>
    private List<TBEntry> ToLegacyEntries(IReadOnlyList<Entry> entries)
    {
        var schema = MetaSchema();
        var output = new List<TBEntry>(entries.Count);
        foreach (var e in entries)
            output.Add(Conversion.ToTbEntry(e, schema));
        return output;
    }

    private List<Entry> ToV2Entries(IReadOnlyList<TBEntry> entries)
    {
        var output = new List<Entry>(entries.Count);
        foreach (var e in entries)
            output.Add(ToV2EntryWithId(e));
        return output;
    }

    /// <summary>
    /// Converts a legacy entry to a V2 entry while preserving its server-assigned
    /// integer ID.
    /// </summary>
    private Entry ToV2EntryWithId(TBEntry e)
    {
        // The entry's modifier, or an empty string when it is null, is passed to the conversion
        // together with the cached schema.
        var v2 = Conversion.ToV2Entry(e, e.Modifier ?? string.Empty, MetaSchema());
        // A positive legacy ID replaces the ID produced by the conversion; with an ID of 0 or
        // below, the converted entry is returned unchanged.
        return e.ID > 0 ? v2 with { Id = new EntryId(e.ID) } : v2;
    }

    private static List<uint> ToUintList(IReadOnlyList<int> ids)
    {
        var output = new List<uint>(ids.Count);
        foreach (var id in ids) output.Add((uint)id);
        return output;
    }

    private static List<int> ToIntList(IReadOnlyList<uint> ids)
    {
        var output = new List<int>(ids.Count);
        foreach (var id in ids) output.Add((int)id);
        return output;
    }

    private static void TryDelete(string path)
    {
        // Any failure while deleting is swallowed, so the cleanup in the finally blocks never
        // replaces the result or the exception of the main operation.
        try { if (File.Exists(path)) File.Delete(path); } catch { }
    }
}
