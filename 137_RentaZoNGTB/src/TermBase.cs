using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using RentaZo.NGTB.Indexing;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Sessions;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB;

public sealed class TermBase : ITermBase, IDisposable, IOfflineBaselineStore
{
    private readonly string _path;
    private readonly IDialect _dialect;
    private readonly Queries _queries;
    private readonly ConnectionPool _pool;
    private readonly IndexStore _indexStore;
    private readonly IndexCacheManager _indexCache;
    private readonly EntryStore _entryStore;
    private readonly ChangeLogStore _changeLogStore;
    private readonly InfoStore _infoStore;
    private readonly RelationshipStore _relationshipStore;
    private readonly MetaDefinitionStore _metaDefStore;
    private readonly SessionExclusion _exclusion;
    private TermBaseInfo _info;
    private readonly bool _schemaAhead;
    private bool _disposed;

    private TermBase(string path, IDialect dialect, Queries queries, ConnectionPool pool, TermBaseInfo info, bool schemaAhead = false)
    {
        _schemaAhead = schemaAhead;
        _path = path;
        _dialect = dialect;
        _queries = queries;
        _pool = pool;

        _indexStore = new IndexStore(_queries);
        _indexCache = new IndexCacheManager(_indexStore);
        _entryStore = new EntryStore(_queries, _indexStore);
        _changeLogStore = new ChangeLogStore(_queries);
        _infoStore = new InfoStore(_queries);
        _relationshipStore = new RelationshipStore(_queries);
        _metaDefStore = new MetaDefinitionStore(_queries);

        _exclusion = new SessionExclusion();
        _info = info;

        // Mark this directory as open so a concurrent Delete call can refuse to run.
        OpenTermBaseRegistry.Register(_path);
    }

    public string Path => _path;

    public TermBaseInfo Info => _info;

    /// <summary>
    /// True when writes are not permitted: either the user has flagged the term base read-only
    /// (<see cref="TermBaseInfo.ReadOnly"/>) or it was opened from a database whose schema is ahead of the running build (opened read-only and never
    /// version-stamped downward).
    /// </summary>
    public bool IsReadOnly => _schemaAhead || _info.ReadOnly;

    public int EntryCount
    {
        get
        {
            ThrowIfDisposed();
            var conn = _pool.Rent();
            try
            {
                return _entryStore.CountAll(conn);
            }
            finally
            {
                _pool.Return(conn);
            }
        }
    }

    public long SizeOnDisk
    {
        get
        {
            ThrowIfDisposed();
            return _dialect.GetDatabaseSize(_path);
        }
    }

    public DateTime LastModifiedUtc
    {
        get
        {
            ThrowIfDisposed();
            var conn = _pool.Rent();
            try
            {
                return _entryStore.GetMaxModifiedUtc(conn);
            }
            finally
            {
                _pool.Return(conn);
            }
        }
    }

    public IReadSession ReadSession() => OpenReadSession(null);

    public IReadSession ReadSession(SessionUser user) =>
        user is null ? throw new ArgumentNullException(nameof(user)) : OpenReadSession(user);

    public IInteractiveEditSession InteractiveEditSession() => OpenInteractiveEditSession(null);

    public IInteractiveEditSession InteractiveEditSession(SessionUser user) =>
        user is null ? throw new ArgumentNullException(nameof(user)) : OpenInteractiveEditSession(user);

    private IReadSession OpenReadSession(SessionUser? user)
    {
        ThrowIfDisposed();
        var token = _exclusion.AcquireRead();
        var conn = _pool.Rent();
        // The session gets a getter rather than a copy of _info, so it sees settings or read-only
        // changes made after it opened.
        var session = new Sessions.ReadSession(_queries, _entryStore, _changeLogStore, _relationshipStore, _indexCache, conn, ReleaseSessionConnection, token, () => _info, user);
        // Each session registers the path again, and ReleaseSessionConnection unregisters it when
        // the session hands its connection back. Delete and Rename therefore also see the
        // directory as open while a session is live.
        OpenTermBaseRegistry.Register(_path);
        return session;
    }

    private IInteractiveEditSession OpenInteractiveEditSession(SessionUser? user)
    {
        ThrowIfDisposed();
        ThrowIfReadOnly();
        // The read-only check runs before the write token is taken, so a refused call never holds
        // the lock.
        var token = _exclusion.AcquireWrite();
        var conn = _pool.Rent();
        var session = new Sessions.InteractiveEditSession(_entryStore, _changeLogStore, _relationshipStore, _indexCache, conn, ReleaseSessionConnection, token, _info.IsLogged, () => _info, user,
            metaDefs: _metaDefStore.LoadAll(conn));
        OpenTermBaseRegistry.Register(_path);
        return session;
    }

    public IBulkImportSession BulkImportSession()
    {
        ThrowIfDisposed();
        ThrowIfReadOnly();
        // Bulk import takes the exclusive token, so no read or edit session can run alongside it.
        var token = _exclusion.AcquireExclusive();
        var conn = _pool.Rent();
        var session = new Sessions.BulkImportSession(_entryStore, _indexCache, conn, ReleaseSessionConnection, token, PreloadCachesOnConn,
            metaDefs: _metaDefStore.LoadAll(conn));
        OpenTermBaseRegistry.Register(_path);
        return session;
    }

    public IBulkEditSession BulkEditSession()
    {
        ThrowIfDisposed();
        ThrowIfReadOnly();
        var token = _exclusion.AcquireExclusive();
        var conn = _pool.Rent();
        // Keep the in-memory _info in sync with anything the session writes (settings, creation date)
        // so the TermBase handle reflects committed changes.
        var session = new Sessions.BulkEditSession(_entryStore, _changeLogStore, _infoStore, _relationshipStore,
            _indexCache, conn, ReleaseSessionConnection, token, _info.IsLogged, newInfo => _info = newInfo,
            PreloadCachesOnConn, metaDefs: _metaDefStore.LoadAll(conn), isQTerm: _info.IsQTerm);
        OpenTermBaseRegistry.Register(_path);
        return session;
    }

    private void PreloadCachesOnConn(DbConnection conn)
    {
        // With no languages configured there is nothing to preload, and a default ImmutableArray
        // must not be enumerated.
        if (_info.Languages.IsDefaultOrEmpty) return;
        _indexCache.Preload(conn, _info.Languages);
    }

    /// <summary>
    /// This session is not blocked by the read-only flag or by a schema-ahead file; only disposal
    /// is checked.
    /// </summary>
    public IMaintenanceSession MaintenanceSession()
    {
        ThrowIfDisposed();
        var token = _exclusion.AcquireExclusive();
        var conn = _pool.Rent();
        var session = new Sessions.MaintenanceSession(_queries, _dialect, _path, conn, ReleaseSessionConnection, token, _indexCache, _entryStore, _metaDefStore);
        OpenTermBaseRegistry.Register(_path);
        return session;
    }

    private void ReleaseSessionConnection(DbConnection conn)
    {
        _pool.Return(conn);
        OpenTermBaseRegistry.Unregister(_path);
    }

    public void ReleaseFileLocks()
    {
        ThrowIfDisposed();
        _dialect.ReleaseFileLocks();
    }

    public string? GetSetting(string key)
    {
        ThrowIfDisposed();
        var conn = _pool.Rent();
        try
        {
            return _infoStore.GetSetting(conn, key);
        }
        finally
        {
            _pool.Return(conn);
        }
    }

    public void SetSetting(string key, string value)
    {
        ThrowIfDisposed();
        ThrowIfReadOnly();
        var conn = _pool.Rent();
        try
        {
            _infoStore.SetSetting(conn, key, value);
        }
        finally
        {
            _pool.Return(conn);
        }
    }

    public int NextEntryId
    {
        get
        {
            ThrowIfDisposed();
            var conn = _pool.Rent();
            try
            {
                return _entryStore.NextId(conn);
            }
            finally
            {
                _pool.Return(conn);
            }
        }
    }

    public IReadOnlyList<MetaDefinition> GetMetaDefinitions()
    {
        ThrowIfDisposed();
        var conn = _pool.Rent();
        try
        {
            return _metaDefStore.LoadAll(conn);
        }
        finally
        {
            _pool.Return(conn);
        }
    }

    public void SaveMetaDefinitions(IReadOnlyList<MetaDefinition> definitions)
    {
        ThrowIfDisposed();
        ThrowIfReadOnly();
        var conn = _pool.Rent();
        DbTransaction? txn = null;
        try
        {
            txn = conn.BeginTransaction();
            // A null list is saved as an empty one.
            _metaDefStore.SaveAll(conn, definitions ?? Array.Empty<MetaDefinition>());
            txn.Commit();
            // Disposing and clearing txn after Commit stops the catch block from rolling back a
            // transaction that has already committed.
            txn.Dispose();
            txn = null;
        }
        catch
        {
            if (txn is not null) { try { txn.Rollback(); } catch { } txn.Dispose(); }
            throw;
        }
        finally
        {
            _pool.Return(conn);
        }
    }

    public IReadOnlyList<MetaValue> GetGlobalMetas()
    {
        ThrowIfDisposed();
        var conn = _pool.Rent();
        try
        {
            return _entryStore.LoadGlobalMetas(conn);
        }
        finally
        {
            _pool.Return(conn);
        }
    }

    public void SetGlobalMetas(IReadOnlyList<MetaValue> metas)
    {
        ThrowIfDisposed();
        ThrowIfReadOnly();
        var conn = _pool.Rent();
        DbTransaction? txn = null;
        try
        {
            // Definitions are loaded and metas conformed before the transaction starts, so a
            // conform failure leaves nothing to roll back.
            var conformed = MetaConformer.ConformGlobal(metas, _metaDefStore.LoadAll(conn));
            txn = conn.BeginTransaction();
            _entryStore.SaveGlobalMetas(conn, conformed);
            txn.Commit();
            txn.Dispose();
            txn = null;
        }
        catch
        {
            if (txn is not null) { try { txn.Rollback(); } catch { } txn.Dispose(); }
            throw;
        }
        finally
        {
            _pool.Return(conn);
        }
    }

    // Explicit IOfflineBaselineStore implementation, kept out of the public surface of TermBase.
    void IOfflineBaselineStore.RebuildCheckoutBaselines(IReadOnlyList<Entry> baselines)
    {
        ThrowIfDisposed();
        ThrowIfReadOnly();
        var conn = _pool.Rent();
        DbTransaction? txn = null;
        try
        {
            txn = conn.BeginTransaction();
            // Clear and refill run in one transaction, so readers never see a partial set of
            // baselines. A null list leaves the snapshots empty.
            _entryStore.ClearCheckoutSnapshots(conn);
            if (baselines is not null)
                foreach (var entry in baselines)
                    _entryStore.SaveCheckoutSnapshot(conn, entry);
            txn.Commit();
            txn.Dispose();
            txn = null;
        }
        catch
        {
            if (txn is not null) { try { txn.Rollback(); } catch { } txn.Dispose(); }
            throw;
        }
        finally
        {
            _pool.Return(conn);
        }
    }

    Entry? IOfflineBaselineStore.GetCheckoutBaseline(EntryId id)
    {
        ThrowIfDisposed();
        var conn = _pool.Rent();
        try
        {
            return _entryStore.LoadCheckoutSnapshot(conn, id);
        }
        finally
        {
            _pool.Return(conn);
        }
    }

    // Reload the cached metadata from TermBaseInfo after a session has written it directly.
    internal void RefreshInfo()
    {
        var conn = _pool.Rent();
        {
            try
            {
                _info = _infoStore.Load(conn);
            }
            finally
            {
                _pool.Return(conn);
            }
        }
    }

    public static TermBase Create(string path, TermBaseInfo info)
    {
        // Validation runs before the directory is created, so bad info leaves nothing on disk.
        ValidateLanguages(info);
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        IDialect dialect = new SqliteDialect();
        var queries = new Queries(dialect);
        var pool = new ConnectionPool(dialect, dialect.GetDatabasePath(path));

        var conn = pool.Rent();
        try
        {
            // The schema is created before the info row is written.
            dialect.EnsureSchema(conn);
            var infoStore = new InfoStore(queries);
            infoStore.Save(conn, info);
            pool.Return(conn);
        }
        catch
        {
            // EnsureSchema/Save failed: don't leak the rented connection or the pool — a half-created
            // directory would otherwise accumulate open connections.
            pool.Return(conn);
            pool.Dispose();
            throw;
        }

        // The constructor registers the path as open, so a new handle blocks Delete until it is
        // disposed.
        return new TermBase(path, dialect, queries, pool, info);
    }

    /// <summary>
    /// Non-empty language codes must be unique, compared ordinally and case-insensitively; empty or
    /// whitespace codes are rejected. A default or empty language list is allowed.
    /// </summary>
    private static void ValidateLanguages(TermBaseInfo info)
    {
        if (info.Languages.IsDefaultOrEmpty)
        {
            return;
        }
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var code in info.Languages)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                throw new ArgumentException("A term-base language code cannot be empty or whitespace.", nameof(info));
            }
            if (!seen.Add(code))
            {
                throw new ArgumentException(
                    $"Duplicate term-base language code '{code}'.", nameof(info));
            }
        }
    }

    public static TermBase Open(string path)
    {
        IDialect dialect = new SqliteDialect();
        if (!dialect.DatabaseExists(path))
        {
            throw new FileNotFoundException($"Term base not found at {path}");
        }

        var queries = new Queries(dialect);
        var pool = new ConnectionPool(dialect, dialect.GetDatabasePath(path));

        var conn = pool.Rent();
        try
        {
            // A database created by a newer build has a higher schema_version than this one knows
            // how to migrate. Run EnsureSchema() only when the version is current or older.
            // Opening a newer-version file read-only prevents EnsureSchema() from stamping
            // schema_version downward.
            bool probablyFutureVersion = ReadSchemaVersionSafe(conn, queries) > 1;
            if (!probablyFutureVersion)
            {
                dialect.EnsureSchema(conn);
            }

            var infoStore = new InfoStore(queries);
            var info = infoStore.Load(conn);

            pool.Return(conn);
            return new TermBase(path, dialect, queries, pool, info, schemaAhead: probablyFutureVersion);
        }
        catch
        {
            pool.Return(conn);
            pool.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Delete the on-disk database at <paramref name="path"/>. Idempotent: a missing directory is
    /// reported as already-deleted (no-op). Throws <see cref="SessionExclusionException"/> if this
    /// process currently has the directory open — including when the handle was obtained via
    /// <see cref="Open(string)"/> but no session is yet active, because openness is recorded in a
    /// process-wide registry spanning every instance for a given directory (see
    /// <see cref="OpenTermBaseRegistry"/>).
    /// </summary>
    public static void Delete(string path)
    {
        // A missing directory counts as already deleted.
        if (!Directory.Exists(path)) return;

        // Refuse to delete a directory another TermBase instance in this process still has open:
        // deleting the files out from under a live handle corrupts the next access silently rather
        // than failing. The registry catches both an outstanding session and an open-but-idle handle
        // (see OpenTermBaseRegistry).
        if (OpenTermBaseRegistry.IsOpen(path))
        {
            throw new SessionExclusionException(
                $"Cannot delete the term base at '{path}' while it is open. Close every session and dispose the term base before deleting it.");
        }

        IDialect dialect = new SqliteDialect();
        // File locks are released before deletion so the database files can be removed.
        dialect.ReleaseFileLocks();
        dialect.DeleteDatabase(path);

        // The directory is removed only when nothing else is left in it, so unrelated files
        // survive.
        if (Directory.GetFiles(path).Length == 0 && Directory.GetDirectories(path).Length == 0)
        {
            Directory.Delete(path);
        }
    }

    /// <summary>
    /// Rename the term base at <paramref name="path"/> to <paramref name="newName"/>: moves the
    /// on-disk directory and updates the stored <c>TermBaseInfo.Name</c> to match. The parent
    /// directory is unchanged — only the leaf name differs. A no-op when the new path equals the
    /// old one (ignoring case). Throws <see cref="FileNotFoundException"/> when the database does not exist;
    /// <see cref="SessionExclusionException"/> when the directory is open in this process (even an
    /// open-but-idle handle); <see cref="ArgumentException"/> when <paramref name="newName"/> is
    /// empty or contains characters invalid in a file name.
    /// </summary>
    public static void Rename(string path, string newName)
    {
        // Null collapses to empty so it reaches the same ArgumentException path; Path.Combine(dir, null)
        // would otherwise fail differently.
        newName ??= string.Empty;
        if (newName.Length == 0 || newName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
        {
            throw new ArgumentException(
                "A term-base name cannot be empty or contain characters invalid in a file name.",
                nameof(newName));
        }

        IDialect dialect = new SqliteDialect();
        if (!dialect.DatabaseExists(path))
        {
            throw new FileNotFoundException($"Term base not found at {path}");
        }

    // With no parent component the new path is just the bare new name, relative to the working
    // directory.
    var parent = System.IO.Path.GetDirectoryName(path);
    var newPath = string.IsNullOrEmpty(parent)
        ? newName
        : System.IO.Path.Combine(parent, newName);

    // Same directory: nothing to do.
    if (string.Equals(path, newPath, StringComparison.OrdinalIgnoreCase))
    {
        return;
    }

    if (OpenTermBaseRegistry.IsOpen(path))
        {
            throw new SessionExclusionException(
                $"Cannot rename the term base at '{path}' while it is open. Close every session and dispose the term base before renaming it.");
        }

        // Release SQLite handles BEFORE moving the directory. If the stored-name update fails we
        // release again and move the directory back to its original location.
        dialect.ReleaseFileLocks();
        // The directory is moved first, and the stored name is written afterwards through a handle
        // opened at the new location.
        Directory.Move(path, newPath);

        try
        {
            UpdateStoredName(newPath, newName);
        }
        catch
        {
            // Release the handles so the directory can be moved back into place without a
            // "file in use" error, and restore the directory before propagating.
            dialect.ReleaseFileLocks();
            // If moving back fails, the original error is still the one rethrown.
            try { Directory.Move(newPath, path); }
            catch { /* best-effort to reverse the move */ }
            throw;
        }
    }

    // Refresh the stored name via a short bulk-edit session on a freshly opened handle.
    private static void UpdateStoredName(string path, string newName)
    {
        // The handle registers the path as open for its lifetime. The using order disposes the
        // session before the handle.
        using var opened = Open(path);
        using var session = opened.BulkEditSession();
        // The name changes through a bulk-edit session so the session's callback keeps this
        // handle's _info in step.
        session.UpdateInfo(opened.Info with { Name = newName });
        session.Commit();
    }

    public void Dispose()
    {
        // Dispose can be called more than once; the registry entry is removed only the first time.
        if (_disposed) return;
        _disposed = true;
        _pool.Dispose();
        OpenTermBaseRegistry.Unregister(_path);
    }

    private void ThrowIfDisposed()
    {
        if (_disposed) throw new ObjectDisposedException(nameof(TermBase));
    }

    private void ThrowIfReadOnly()
    {
        // The schema-ahead check comes first because that state cannot be cleared, whereas the
        // user flag can.
        if (_schemaAhead)
            throw new ReadOnlyException("This term base was written by a newer engine version (its schema is ahead of this build) and was opened read-only; writes are not permitted.");
        if (_info.ReadOnly)
            throw new ReadOnlyException("This term base is read-only; writes are not permitted.");
    }

    /// <summary>
    /// Toggle the user-visible read-only flag. When switching to read-only, subsequent sessions
    /// that would normally have write access throw <see cref="ReadOnlyException"/>. The flag is
    /// persisted to the database immediately. No-op if the flag is already at the requested value.
    /// </summary>
    public void SetReadOnly(bool readOnly)
    {
        ThrowIfDisposed();
        // ThrowIfReadOnly is not used here, because it would block clearing the user's own
        // read-only flag.
        if (_schemaAhead)
            throw new System.InvalidOperationException("This term base was written by a newer engine version and cannot be modified by this build.");
        if (_info.ReadOnly == readOnly) return;
        var conn = _pool.Rent();
        try
        {
            var updated = _info with { ReadOnly = readOnly };
            _infoStore.Save(conn, updated);
            // _info changes only after the save succeeds, so a failed write leaves memory matching
            // the database.
            _info = updated;
        }
        finally
        {
            _pool.Return(conn);
        }
    }

    private static int ReadSchemaVersionSafe(DbConnection conn, Queries queries)
    {
        try
        {
            using var cmd = conn.CreateCommand();
            cmd.CommandText = queries.SelectSchemaVersion;
            var raw = cmd.ExecuteScalar();
            // A null or DBNull value reads as version 0.
            return raw is null or DBNull ? 0 : Convert.ToInt32(raw);
        }
        catch
        {
            return 0; // metadata table absent → treat as a pre-metadata (fresh/older) database
        }
    }
}
