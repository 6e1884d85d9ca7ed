/*
 * Runs one import as a single transaction on a borrowed connection, begun in the constructor and
 * held until Commit or Dispose. AddEntry and StoreSatellite write through the entry store on that
 * connection while the transaction is open, and writes no change log rows. Commit makes the writes
 * durable, invalidates the index cache and runs the after-commit callback. Dispose rolls back
 * anything not committed, hands the connection back to its owner and then releases the lock.
 */
using System.Data.Common;
using RentaZo.NGTB.Indexing;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB.Sessions;

/// <summary>
/// Minimal session used by the import pipeline. Single INSERT per entry, all inside one big
/// transaction. No per-entry ChangeLog rows.
/// </summary>
internal sealed class BulkImportSession : IBulkImportSession, IDisposable
{
    private readonly EntryStore _entries;
    private readonly IndexCacheManager _indexCache;
    private readonly DbConnection _conn;
    /// <summary>
    /// Called on Dispose to give the connection back; this class never disposes the connection
    /// itself.
    /// </summary>
    private readonly Action<DbConnection> _returnConn;
    /// <summary>
    /// Held for the whole session and released as the last step of Dispose, after the connection
    /// has been returned.
    /// </summary>
    private readonly IDisposable _lock;
    private readonly Action<DbConnection>? _onAfterCommit;
    private readonly IReadOnlyList<RentaZo.NGTB.Model.MetaDefinition>? _metaDefs;

    private DbTransaction? _tx;
    private bool _disposed;
    /// <summary>
    /// Once set, AddEntry and StoreSatellite throw and no new transaction is ever begun, so a
    /// session commits at most once.
    /// </summary>
    private bool _committed;

    public BulkImportSession(
        EntryStore entries,
        IndexCacheManager indexCache,
        DbConnection conn,
        Action<DbConnection> returnConn,
        IDisposable lockRelease,
        Action<DbConnection>? onAfterCommit = null,
        IReadOnlyList<RentaZo.NGTB.Model.MetaDefinition>? metaDefs = null)
    {
        _entries = entries;
        _indexCache = indexCache;
        _conn = conn;
        _returnConn = returnConn;
        _lock = lockRelease;
        _onAfterCommit = onAfterCommit;
        _metaDefs = metaDefs;
        // Starting the transaction here means every insert lands inside it from the first call,
        // with no per-call transaction check.
        _tx = conn.BeginTransaction();
    }

    public EntryId AddEntry(Entry entry)
    {
        if (_disposed) throw new ObjectDisposedException(nameof(BulkImportSession));
        if (_committed) throw new InvalidOperationException("Cannot add after Commit");
        // The entry is conformed to the meta definitions before the insert, and the store chooses
        // and returns the new id.
        return _entries.InsertEntry(_conn, MetaConformer.Conform(entry, _metaDefs));
    }

    public SatelliteRef StoreSatellite(byte[] bytes, string mimeType, string fileName)
    {
        if (_disposed) throw new ObjectDisposedException(nameof(BulkImportSession));
        if (_committed) throw new InvalidOperationException("Cannot store after Commit");
        return _entries.StoreSatellite(_conn, bytes, mimeType, fileName);
    }

    public void Commit()
    {
        // A second Commit, or a Commit after Dispose, returns without doing anything instead of
        // throwing.
        if (_disposed || _tx is null)
        {
            return;
        }
        _tx.Commit();
        _tx.Dispose();
        _tx = null;
        _committed = true;
        // This only runs after the commit succeeded; if _tx.Commit throws, the cache and the
        // callback are left untouched.
        _indexCache.Invalidate(languages: null);
        _onAfterCommit?.Invoke(_conn);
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
            // Rollback errors are swallowed so that the connection is still returned and the lock
            // still released.
            try { _tx.Rollback(); } catch { /* ignore */ }
            _tx.Dispose();
            _tx = null;
        }
        _returnConn(_conn);
        _lock.Dispose();
    }
}
