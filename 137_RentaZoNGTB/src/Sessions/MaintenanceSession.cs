/*
 * Runs maintenance operations on a term base over a borrowed connection, and holds a lock until
 * Dispose returns both. It checks integrity and health through queries and compacts the store.
 * Backup and restore go through the dialect. It also truncates, rebuilds the fuzzy index and
 * conforms metas. Settings are key/value rows read and written through the info queries. Restore,
 * Truncate, RebuildFuzzyIndex and ConformMetas each end by invalidating the whole index cache, and
 * only Truncate uses its own transaction.
 */
using System.Data.Common;
using System.Globalization;
using RentaZo.NGTB.Indexing;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB.Sessions;

internal sealed class MaintenanceSession : IMaintenanceSession
{
    /// <summary>
    /// Backup and Restore both use this fixed name inside the given directory, so each directory
    /// holds a single backup slot.
    /// </summary>
    private const string BackupFileName = "backup.db";

    private readonly Queries _q;
    private readonly IDialect _dialect;
    private readonly string _tbPath;
    private readonly DbConnection _conn;
    private readonly Action<DbConnection> _returnConn;
    private readonly IDisposable _lock;
    private readonly IndexCacheManager _indexCache;
    private readonly EntryStore _entries;
    private readonly MetaDefinitionStore _metaDefs;

    private bool _disposed;

    public MaintenanceSession(Queries queries, IDialect dialect, string tbPath, DbConnection conn,
        Action<DbConnection> returnConn, IDisposable lockRelease, IndexCacheManager indexCache,
        EntryStore entries, MetaDefinitionStore metaDefs)
    {
        _q = queries;
        _dialect = dialect;
        _tbPath = tbPath;
        _conn = conn;
        _returnConn = returnConn;
        _lock = lockRelease;
        _indexCache = indexCache;
        _entries = entries;
        _metaDefs = metaDefs;
    }

    public bool CheckIntegrity()
    {
        ThrowIfDisposed();
        using var cmd = _conn.CreateCommand();
        cmd.CommandText = _q.CheckIntegrity;
        using var reader = cmd.ExecuteReader();
        // Returns true only when the first column of the first row equals "ok", ignoring case; an
        // empty result gives false.
        return reader.Read() && string.Equals(reader.GetString(0), "ok", StringComparison.OrdinalIgnoreCase);
    }

    public TermBaseHealth CheckHealth()
    {
        ThrowIfDisposed();
        // A copy that lost (or never got) its master GUID is an orphan regardless of DB integrity.
        if (string.Equals(ReadSetting("IsOffline"), "true", StringComparison.OrdinalIgnoreCase)
            && string.IsNullOrEmpty(ReadSetting("OfflineMasterGuid")))
            return TermBaseHealth.OfflineDownloadFailed;
        if (!CheckIntegrity())
            return TermBaseHealth.Corrupt;
        return TermBaseHealth.Intact;
    }

    private void WriteSetting(string key, string value)
    {
        using var cmd = _conn.CreateCommand();
        cmd.CommandText = _q.UpsertInfo;
        cmd.AddParam("@k", key);
        cmd.AddParam("@v", value);
        cmd.ExecuteNonQuery();
    }

    private string? ReadSetting(string key)
    {
        using var cmd = _conn.CreateCommand();
        cmd.CommandText = _q.SelectInfoValueByKey;
        cmd.AddParam("@k", key);
        var scalar = cmd.ExecuteScalar();
        // A missing key and a database null both come back as null.
        return scalar is null or DBNull ? null : scalar.ToString();
    }

    public void Compact()
    {
        ThrowIfDisposed();
        using var cmd = _conn.CreateCommand();
        cmd.CommandText = _q.Vacuum;
        cmd.ExecuteNonQuery();
    }

    public void Backup(string targetDirectory)
    {
        ThrowIfDisposed();
        if (!Directory.Exists(targetDirectory))
            Directory.CreateDirectory(targetDirectory);
        var backupPath = Path.Combine(targetDirectory, BackupFileName);
        _dialect.BackupDatabase(_conn, backupPath);
    }

    public void Restore(string sourceDirectory)
    {
        ThrowIfDisposed();
        var backupPath = Path.Combine(sourceDirectory, BackupFileName);
        if (!File.Exists(backupPath))
            throw new FileNotFoundException($"No backup found at: {backupPath}", backupPath);
        // Capture the live id floor BEFORE the restore, then raise the restored counter to it, so
        // the restored database never reissues ids already handed out (even if the backup carried
        // a lower ceiling).
        var idFloor = _entries.NextId(_conn);
        _dialect.RestoreDatabase(_conn, backupPath);
        _entries.EnsureNextIdAtLeast(_conn, idFloor);
        // Stamps when the id space was replaced, in round-trip "O" format under the invariant
        // culture; Truncate writes the same key.
        WriteSetting("__ngtb.IdSpaceReplacedUtc", DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture));
        _indexCache.Invalidate(null);
    }

    public void Truncate()
    {
        ThrowIfDisposed();
        // This check runs before any transaction opens, so a refused truncate changes nothing.
        if (string.Equals(ReadSetting("IsOffline"), "true", StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException("Cannot truncate an offline copy. Release the copy first, or truncate the master.");
        // The destructive part (flag + wipe + id reset) is one atomic commit; a crash mid-way must
        // not leave a wiped store with no flag and no rewound counter.
        DbTransaction? tx = null;
        try
        {
            tx = _conn.BeginTransaction();
            WriteSetting("__ngtb.IdSpaceReplacedUtc", DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture));
            using (var cmd = _conn.CreateCommand())
            {
                cmd.CommandText = _q.TruncateAllEntries;
                cmd.ExecuteNonQuery();
            }
            // Checkout snapshots now point at a renumbered id space — drop them.
            _entries.ClearCheckoutSnapshots(_conn);
            _entries.ResetIdAllocation(_conn);
            tx.Commit();
            tx.Dispose();
            tx = null;
        }
        catch
        {
            // tx is still null if BeginTransaction itself threw. A rollback failure is swallowed
            // so the original exception is the one rethrown.
            if (tx is not null)
            {
                try { tx.Rollback(); } catch { }
                tx.Dispose();
            }
            throw;
        }
        // Runs only after a successful commit; a failure rethrows before reaching here.
        _indexCache.Invalidate(null);
    }

    public void RebuildFuzzyIndex()
    {
        ThrowIfDisposed();
        // Builds a fresh IndexStore for each rebuild.
        FuzzyReindexer.RebuildAll(_conn, _q, new IndexStore(_q));
        _indexCache.Invalidate(null);
    }

    public void ConformMetas()
    {
        ThrowIfDisposed();
        // Global metas are conformed first, then each entry against the same freshly loaded
        // definitions.
        var defs = _metaDefs.LoadAll(_conn);
        var globals = _entries.LoadGlobalMetas(_conn);
        _entries.SaveGlobalMetas(_conn, MetaConformer.ConformGlobal(globals, defs));
        foreach (var entryIdVal in _entries.GetAllEntryIds(_conn))
        {
            var e = _entries.GetEntry(_conn, new EntryId(entryIdVal));
            // Ids that no longer resolve to an entry are skipped.
            if (e is null) continue;
            var conformed = MetaConformer.Conform(e, defs);
            // Only entries for which Conform returns a different instance are rewritten; the same
            // instance is taken as unchanged.
            if (!ReferenceEquals(conformed, e))
                _entries.UpdateEntry(_conn, conformed);
        }
        _indexCache.Invalidate(null);
    }

    /// <summary>
    /// There is no transaction to roll back here; the connection is returned and then the lock is
    /// released, once only.
    /// </summary>
    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;
        _returnConn(_conn);
        _lock.Dispose();
    }

    private void ThrowIfDisposed()
    {
        if (_disposed) throw new ObjectDisposedException(nameof(MaintenanceSession));
    }
}
