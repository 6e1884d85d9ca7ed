/*
 * Adapts a term base's bulk-edit session to the legacy build-session interface, holding exactly
 * one edit session in `_edit` at a time. Entry reads and writes go through that session, with
 * entries converted by `Conversion` using a meta schema that is loaded once and reset after
 * commits. Meta-definition and global-meta updates are only buffered and reach the term base on
 * `Commit` or before an offline export, while `CancelCommit` drops them. Offline and sync calls go
 * to `OfflineSyncManager`: export-style calls commit the session first, import-style calls dispose
 * it uncommitted, and each reopens a fresh session in `finally`.
 */
using System;
using System.Collections.Generic;

using Bridarix.Utils;
using RentaZo.NGTB.LegacyApi.Internal;
using RentaZo.NGTB.LegacyApi.OfflineSync;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.OfflineSync;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi;

/// <summary>Wraps one <see cref="IBulkEditSession"/> as the legacy build handle.</summary>
internal sealed class BuildSessionAdapter :
    IBuildSession, ITryDisposable, ILifecycleManaged
{
    private readonly ITermBase _tb;
    private readonly TermBaseAdapter? _owner;
    private readonly OfflineSyncManager _sync;
    /// <summary>
    /// Replaced by `ReopenEdit`, `EnsureWritable` and `CancelCommit`; the disposed instance must
    /// never be used again.
    /// </summary>
    private IBulkEditSession _edit;
    /// <summary>
    /// True once `_edit` has been committed; `EnsureWritable` then swaps in a new session before
    /// the next write.
    /// </summary>
    private bool _committed;
    private bool _disposed;
    /// <summary>
    /// Buffered legacy updates applied by the flush methods; null means nothing is pending.
    /// </summary>
    private TBMetaDefinitionData? _pendingMetaDefs;
    private TBMetaData? _pendingGlobalMetas;
    private MetaConversion.MetaSchema? _metaSchema;
    /// <summary>
    /// Kept apart from `_metaSchema` because `From` may yield null, and a null result must still
    /// count as loaded.
    /// </summary>
    private bool _metaSchemaLoaded;

    /// <summary>
    /// With no owner, `MetaDefinitions` returns an empty set and flushed meta definitions are not
    /// registered anywhere.
    /// </summary>
    public BuildSessionAdapter(ITermBase tb) : this(tb, null) { }

    public BuildSessionAdapter(ITermBase tb, TermBaseAdapter? owner)
    {
        _tb = tb;
        _owner = owner;
        _edit = tb.BulkEditSession();
        _sync = new OfflineSyncManager(tb, new LegacyOfflineSyncSerializer(tb));
    }

    public TBGlobalInfo Info => Conversion.ToTbGlobalInfo(_tb.Info, _tb.Path);

    public TBMetaDefinitionData MetaDefinitions => _owner?.MetaDefinitions ?? new TBMetaDefinitionData();

    public TBMetaData CustomMetas
    {
        get
        {
            // Returns the buffered value so that reads within the session see an uncommitted
            // `UpdateCustomMetas`.
            if (_pendingGlobalMetas != null)
            {
                return _pendingGlobalMetas;
            }
            IReadOnlyDictionary<string, MetaDefinition> globals =
                MetaConversion.BuildScopeIndex(_tb.GetMetaDefinitions(), MetaScope.Global);
            return new TBMetaData(TBMetaScope.Global,
                MetaConversion.ToLegacy(_tb.GetGlobalMetas(), TBMetaScope.Global, globals));
        }
    }

    private MetaConversion.MetaSchema? MetaSchema()
    {
        if (!_metaSchemaLoaded)
        {
            _metaSchema = MetaConversion.MetaSchema.From(_tb.GetMetaDefinitions());
            _metaSchemaLoaded = true;
        }
        return _metaSchema;
    }

    public void Commit()
    {
        ThrowIfDisposed();
        if (_committed)
        {
            return;
        }
        // Entries are committed before the buffered metas are flushed. Global metas are converted
        // against the definitions read at flush time.
        _edit.Commit();
        _committed = true;
        FlushPendingMetaDefs();
        FlushPendingGlobalMetas();
        // Definitions may have changed, so the next entry conversion rebuilds the schema.
        _metaSchemaLoaded = false;
    }

    public void CancelCommit()
    {
        ThrowIfDisposed();
        // Replaces the session with a fresh one, so its uncommitted edits go with it along with
        // both buffers.
        _edit.Dispose();
        _edit = _tb.BulkEditSession();
        _committed = false;
        _pendingMetaDefs = null;
        _pendingGlobalMetas = null;
        _metaSchemaLoaded = false;
    }

    private void FlushPendingMetaDefs()
    {
        if (_pendingMetaDefs == null)
        {
            return;
        }
        _owner?.RegisterCustomMetaDefinitions(_pendingMetaDefs);
        _pendingMetaDefs = null;
    }

    private void FlushPendingGlobalMetas()
    {
        if (_pendingGlobalMetas == null)
        {
            return;
        }
        IReadOnlyDictionary<string, MetaDefinition> globals =
            MetaConversion.BuildScopeIndex(_tb.GetMetaDefinitions(), MetaScope.Global);
        // Converts the legacy meta infos with the global-scope definition index and writes them
        // straight to the term base, outside `_edit`.
        _tb.SetGlobalMetas(MetaConversion.ToV2(_pendingGlobalMetas.MetaInfos, globals));
        _pendingGlobalMetas = null;
    }

    public void UpdateInfo(TBGlobalInfo value)
    {
        ThrowIfDisposed();
        EnsureWritable();
        _edit.UpdateInfo(Conversion.ToV2Info(value));
    }

    public void ConvertToQTerm()
    {
        ThrowIfDisposed();
        EnsureWritable();
        TermBaseInfo cur = _tb.Info;
        // Copies the current stored info with both flags set, so other info fields keep their
        // stored values.
        _edit.UpdateInfo(cur with { IsQTerm = true, IsLogged = true });
        // Commits at once and reopens, so the flags are stored without a separate `Commit` call.
        CommitAndDropEdit();
        ReopenEdit();
    }

    public void UpdateMetaDefinitions(TBMetaDefinitionData value)
    {
        // Deferred until Commit — buffer so CancelCommit drops it.
        _pendingMetaDefs = value;
    }

    public void UpdateCustomMetas(TBMetaData value)
    {
        _pendingGlobalMetas = value;
    }

    // ---- Entries -----------------------------------------------------------------------

    /// <summary>The entry's ID is ignored; the term base assigns a new one.</summary>
    public void AddEntry(TBEntry entry)
    {
        ThrowIfDisposed();
        EnsureWritable();
        // Satellite data such as images goes through the session's store callback before the entry
        // itself is added.
        SatelliteBridge.Store(entry, _edit.StoreSatellite);
        // Forcing `EntryId.None` lets the term base assign the ID even when the legacy entry
        // carries one.
        _edit.AddEntry(Conversion.ToV2Entry(entry, entry.Modifier, MetaSchema()) with { Id = EntryId.None });
    }

    public void UpdateEntry(TBEntry entry)
    {
        ThrowIfDisposed();
        EnsureWritable();
        SatelliteBridge.Store(entry, _edit.StoreSatellite);
        _edit.UpdateEntry(Conversion.ToV2Entry(entry, entry.Modifier, MetaSchema()));
    }

    /// <summary>Updates the entry when its ID is stored already, otherwise adds it under its own ID.</summary>
    public void SetEntry(TBEntry entry)
    {
        ThrowIfDisposed();
        EnsureWritable();
        SatelliteBridge.Store(entry, _edit.StoreSatellite);
        Entry v2 = Conversion.ToV2Entry(entry, entry.Modifier, MetaSchema());
        // Example: an ID of None is added with a new ID. ID 42 already present is updated. ID 42
        // absent is added at 42, keeping its ID.
        if (v2.Id == EntryId.None) _edit.AddEntry(v2);
        else if (_edit.GetEntry(v2.Id) != null) _edit.UpdateEntry(v2);
        else _edit.AddEntryAt(v2.Id, v2);
    }

    public TBEntry GetEntry(int entryId, string user, bool loadImage)
    {
        ThrowIfDisposed();
        Entry? v2 = _edit.GetEntry(new EntryId(entryId));
        // A missing entry returns null despite the non-nullable return type.
        if (v2 == null) return null!;
        TBEntry entry = Conversion.ToTbEntry(v2, MetaSchema());
        // Satellite data is loaded only on request, so plain lookups skip it.
        if (loadImage) SatelliteBridge.Load(entry, _edit.GetSatellite);
        return entry;
    }

    // ---- Offline / sync ----------------------------------------------------------------

    public void GetOfflineConstructData(string fileName, string userName, int userRights)
    {
        CommitAndDropEdit();   // save the current build state into the file first
        try
        {
            // Pending buffers are written after the entry commit so that the exported file
            // contains them. The schema is reset for the reopened session.
            FlushPendingMetaDefs();
            FlushPendingGlobalMetas();
            _metaSchemaLoaded = false;
            _sync.GetOfflineConstructData(fileName, userName, userRights);
        }
        finally { ReopenEdit(); }
    }

    public void CancelGetOfflineConstructData() { }

    public void ProcessOfflineConstructData(string fileName)
    {
        // Disposes without committing before the import runs. `ReopenEdit` in `finally` restores a
        // usable session even when the sync call throws.
        DropEdit();
        try { _sync.ProcessOfflineConstructData(fileName); }
        finally { ReopenEdit(); }
    }

    public void CancelProcessOfflineConstructData() { }

    public void GetSynchroUploadData(string fileName)
    {
        CommitAndDropEdit();
        try { _sync.GetSynchroUploadData(fileName); }
        finally { ReopenEdit(); }
    }

    public void CancelGetSynchroUploadData() { }

    public void SynchronizeMaster(string fileNameUploaded, string fileNameToDownload,
        Guid offlineGuid, string userName, int userRights)
    {
        DropEdit();
        try { _sync.SynchronizeMaster(fileNameUploaded, fileNameToDownload, offlineGuid, userName, userRights); }
        finally { ReopenEdit(); }
    }

    public void CancelSynchronizeMaster() { }

    public int ProcessSynchroDownloadData(string fileName)
    {
        DropEdit();
        try { return _sync.ProcessSynchroDownloadData(fileName); }
        finally { ReopenEdit(); }
    }

    public void CancelProcessSynchroDownloadData() { }

    /// <summary>
    /// Delegates directly and leaves the edit session untouched.
    /// </summary>
    public void SynchroFinished(Guid offlineGuid, int transactionId) =>
        _sync.SynchroFinished(offlineGuid, transactionId);

    public void ReleaseOfflineCopy(Guid offlineGuid) => _sync.ReleaseOfflineCopy(offlineGuid);

    public bool IsOfflineCopyDirty()
    {
        // Commits first so that the dirty check covers the edits made in this session.
        CommitAndDropEdit();
        try { return _sync.IsOfflineCopyDirty(); }
        finally { ReopenEdit(); }
    }

    private void CommitAndDropEdit()
    {
        // Skips a second commit on an already committed session but disposes it in either case.
        if (!_committed)
        {
            _edit.Commit();
            _committed = true;
        }
        _edit.Dispose();
    }

    private void DropEdit() => _edit.Dispose();

    private void ReopenEdit()
    {
        // Pending meta buffers are left as they are; only the session and the commit flag reset.
        _edit = _tb.BulkEditSession();
        _committed = false;
    }

    // ---- lifecycle ---------------------------------------------------------------------

    public bool TryDispose()
    {
        if (_disposed)
        {
            return true;
        }
        // Set before disposing, so repeated calls return early.
        _disposed = true;
        try { _edit.Dispose(); } catch { /* uncommitted edits are simply discarded */ }
        return true;
    }

    public bool TryDisposeDirect() => TryDispose();
    public void Touch() { }
    public DateTime LastAccessed => DateTime.UtcNow;

    private void ThrowIfDisposed()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(nameof(BuildSessionAdapter));
        }
    }

    /// <summary>
    /// A write after `Commit` lands in a new session, which needs another `Commit` to be stored.
    /// </summary>
    private void EnsureWritable()
    {
        if (_committed)
        {
            _edit.Dispose();
            _edit = _tb.BulkEditSession();
            _committed = false;
        }
    }
}
