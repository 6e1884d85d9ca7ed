using System.Data.Common;
using RentaZo.NGTB;
using RentaZo.NGTB.Indexing;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB.Sessions;

/// <summary>
/// ADO.NET-transaction-wrapping implementation of <see cref="IBulkEditSession"/>. Owns a
/// transaction and a lock; <see cref="Commit"/> flushes the transaction and invalidates the index
/// cache. <see cref="Dispose"/> rolls back anything not committed and releases the connection and lock.
/// </summary>
internal sealed class BulkEditSession : IBulkEditSession, IDisposable
{
    private readonly EntryStore _entries;
    private readonly ChangeLogStore _changeLog;
    private readonly InfoStore _infoStore;
    private readonly RelationshipStore _relationships;
    private readonly IndexCacheManager _indexCache;
    private readonly DbConnection _conn;
    private readonly Action<DbConnection> _returnConn;
    private readonly IDisposable _lock;
    private readonly Action<TermBaseInfo>? _onInfoCommitted;
    private readonly Action<DbConnection>? _onAfterCommit;
    private readonly bool _isLogged;
    private readonly bool _isQTerm;
    private readonly IReadOnlyList<RentaZo.NGTB.Model.MetaDefinition>? _metaDefs;

    private DbTransaction? _tx;
    private TermBaseInfo? _pendingInfo;
    private bool _disposed;
    private bool _committed;

    /// <summary>
    /// The transaction starts in the constructor, so every write from here until Commit or Dispose
    /// shares one transaction on this connection.
    /// </summary>
    public BulkEditSession(
        EntryStore entries,
        ChangeLogStore changeLog,
        InfoStore infoStore,
        RelationshipStore relationships,
        IndexCacheManager indexCache,
        DbConnection conn,
        Action<DbConnection> returnConn,
        IDisposable lockRelease,
        bool isLogged,
        Action<TermBaseInfo>? onInfoCommitted,
        Action<DbConnection>? onAfterCommit = null,
        IReadOnlyList<RentaZo.NGTB.Model.MetaDefinition>? metaDefs = null,
        bool isQTerm = false)
    {
        _entries = entries;
        _changeLog = changeLog;
        _infoStore = infoStore;
        _relationships = relationships;
        _indexCache = indexCache;
        _conn = conn;
        _returnConn = returnConn;
        _lock = lockRelease;
        _isLogged = isLogged;
        _isQTerm = isQTerm;
        _onInfoCommitted = onInfoCommitted;
        _onAfterCommit = onAfterCommit;
        _metaDefs = metaDefs;
        _tx = conn.BeginTransaction();
    }

    public EntryId AddEntryAt(EntryId id, Entry entry)
    {
        ThrowIfDisposed();
        EnsureTx();
        entry = MetaConformer.Conform(entry, _metaDefs);
        // New entries start their term and langitem unique ids from 0, as no earlier ids exist for
        // them.
        entry = UniqueIdAssigner.Assign(entry, 0);
        _entries.InsertEntry(_conn, entry, pinnedId: id.Value);
        if (_isLogged)
        {
            // A MinValue timestamp stands for an unset time, so the log records the current UTC
            // time in its place.
            _changeLog.Append(_conn, new ChangeRecord(
                Sequence: 0,
                EntryId: id,
                ModifTimeUtc: entry.LastModifiedUtc == DateTime.MinValue ? DateTime.UtcNow : entry.LastModifiedUtc,
                Modifier: entry.Modifier ?? string.Empty,
                Action: ChangeAction.Add,
                Target: new ChangeTarget.Entry()));
        }
        return id;
    }

    public void EnsureNextEntryIdAtLeast(long nextEntryId)
    {
        ThrowIfDisposed();
        EnsureTx();
        _entries.EnsureNextIdAtLeast(_conn, nextEntryId);
    }

    public EntryId AddEntry(Entry entry)
    {
        ThrowIfDisposed();
        EnsureTx();
        entry = MetaConformer.Conform(entry, _metaDefs);
        entry = UniqueIdAssigner.Assign(entry, 0);
        var newId = _entries.InsertEntry(_conn, entry);
        if (_isLogged)
        {
            _changeLog.Append(_conn, new ChangeRecord(
                Sequence: 0,
                EntryId: newId,
                ModifTimeUtc: entry.LastModifiedUtc == DateTime.MinValue ? DateTime.UtcNow : entry.LastModifiedUtc,
                Modifier: entry.Modifier ?? string.Empty,
                Action: ChangeAction.Add,
                Target: new ChangeTarget.Entry()));
        }
        return newId;
    }

    public Entry GetEntry(EntryId id)
    {
        ThrowIfDisposed();
        return _entries.GetEntry(_conn, id);
    }

    public void UpdateEntry(Entry entry)
    {
        ThrowIfDisposed();
        EnsureTx();
        entry = MetaConformer.Conform(entry, _metaDefs);
        // Updates continue from the entry's stored high-water mark, so ids already handed out are
        // never reused.
        entry = UniqueIdAssigner.Assign(entry, _entries.GetNextUniqueId(_conn, entry.Id));
        // Capture the old state for diffing before the write so the change log records
        // exactly which fields differ.
        var oldEntry = _isLogged ? _entries.GetEntry(_conn, entry.Id) : null;
        _entries.UpdateEntry(_conn, entry);
        // The null check also covers the case where _isLogged was false and no old state was read.
        if (_isLogged && oldEntry is not null)
        {
            var modifier = entry.Modifier ?? string.Empty;
            var modifTime = DateTime.UtcNow;
            foreach (var record in EntryDiff.Diff(oldEntry, entry, modifier, modifTime, _metaDefs))
            {
                _changeLog.Append(_conn, record);
            }
        }
    }

    public void DeleteEntry(EntryId id)
    {
        ThrowIfDisposed();
        EnsureTx();
        // Capture the old state before the delete so the change log can record what was removed.
        var oldEntry = _isLogged && !_isQTerm ? _entries.GetEntry(_conn, id) : null;
        _entries.DeleteEntry(_conn, id);
        if (oldEntry is not null)
        {
            var modifier = string.Empty;
            var modifTime = DateTime.UtcNow;
            foreach (var record in EntryDiff.DiffDelete(oldEntry, modifier, modifTime, _metaDefs))
            {
                _changeLog.Append(_conn, record);
            }
        }
    }

    public void UpdateInfo(TermBaseInfo newInfo)
    {
        ThrowIfDisposed();
        EnsureTx();
        _infoStore.Save(_conn, newInfo);
        // Kept so the callback fires only after a successful Commit. Rollback discards it.
        _pendingInfo = newInfo;
    }

    public void AddRelationship(Relationship relationship)
    {
        ThrowIfDisposed();
        // Relationships are checked before EnsureTx, so this guard applies even to a session that
        // has already committed.
        RentaZo.NGTB.Storage.RelationshipStore.EnsureQTerm(_isQTerm);
        EnsureTx();
        _relationships.Add(_conn, relationship);
    }

    public void DeleteRelationship(Relationship relationship)
    {
        ThrowIfDisposed();
        RentaZo.NGTB.Storage.RelationshipStore.EnsureQTerm(_isQTerm);
        EnsureTx();
        _relationships.Delete(_conn, relationship);
    }

    public SatelliteRef StoreSatellite(byte[] bytes, string mimeType, string fileName)
    {
        ThrowIfDisposed();
        EnsureTx();
        return _entries.StoreSatellite(_conn, bytes, mimeType, fileName);
    }

    public SatelliteResource GetSatellite(SatelliteRef reference)
    {
        ThrowIfDisposed();
        // EnsureTx makes reads throw after Commit as well, unlike GetEntry, which still works on
        // the returned connection.
        EnsureTx();
        return _entries.GetSatellite(_conn, reference);
    }

    public void Commit()
    {
        ThrowIfDisposed();
        // A second Commit, or a Commit after Rollback, is a no-op rather than an error.
        if (_tx is null)
        {
            return;
        }
        _tx.Commit();
        _tx.Dispose();
        _tx = null;
        _committed = true;
        // Cached indexes for all languages are dropped, because the committed writes may have
        // touched any language.
        _indexCache.Invalidate(languages: null);
        if (_pendingInfo is not null)
        {
            _onInfoCommitted?.Invoke(_pendingInfo);
            _pendingInfo = null;
        }
        _onAfterCommit?.Invoke(_conn);
    }

    /// <summary>
    /// After a rollback _tx is null but _committed stays false, so the next write begins a new
    /// transaction.
    /// </summary>
    public void Rollback()
    {
        ThrowIfDisposed();
        if (_tx is null)
        {
            return;
        }
        _tx.Rollback();
        _tx.Dispose();
        _tx = null;
        _pendingInfo = null;
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        _disposed = true;
        if (_tx is not null)
        {
            // Rollback can fail if the connection already aborted the transaction; cleanup
            // continues so the connection and lock are still released.
            try { _tx.Rollback(); } catch { /* ignore */ }
            _tx.Dispose();
            _tx = null;
        }
        // The connection goes back to its owner rather than being disposed.
        _returnConn(_conn);
        // The lock is released last, after the connection is handed back, so no other session gets
        // the lock while this connection is still held.
        _lock.Dispose();
    }

    /// <summary>
    /// Appends a <see cref="ChangeRecord"/> to the change log within this session's transaction
    /// without touching any entry.
    /// </summary>
    internal void AppendLegacyChangeLogRecord(ChangeRecord record)
    {
        ThrowIfDisposed();
        EnsureTx();
        _changeLog.Append(_conn, record);
    }

    /// <summary>
    /// Adds a pending-version overlay entry for <paramref name="owner"/>, linked (when
    /// <paramref name="supersedesId"/> is set) to the canonical/earlier entry it supersedes.
    /// The pending state is taken from <paramref name="pending"/>. Returns the overlay's id. The
    /// mutation lands in this session's transaction, like every other write.
    /// </summary>
    internal EntryId AddPendingVersion(Entry pending, string owner, long? supersedesId)
        => _entries.InsertPendingEntry(_conn, ConformForPending(pending), owner, supersedesId);

    /// <summary>As <see cref="AddPendingVersion"/> but at a fixed id.</summary>
    internal EntryId AddPendingVersionAt(EntryId id, Entry pending, string owner, long? supersedesId)
        => _entries.InsertPendingEntry(_conn, ConformForPending(pending), owner, supersedesId, pinnedId: id.Value);

    /// <summary>Shared prologue for the pending-version inserts: guard, check the session is still
    /// writable, and conform the overlay exactly as <see cref="AddEntry(Entry)"/> does before it is stored.</summary>
    private Entry ConformForPending(Entry pending)
    {
        ThrowIfDisposed();
        EnsureTx();
        return UniqueIdAssigner.Assign(MetaConformer.Conform(pending, _metaDefs), 0);
    }

    private void ThrowIfDisposed()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(nameof(BulkEditSession));
        }
    }

    private void EnsureTx()
    {
        if (_committed)
        {
            throw new InvalidOperationException("Cannot mutate after Commit; open a new BulkEditSession.");
        }
        _tx ??= _conn.BeginTransaction();
    }
}
