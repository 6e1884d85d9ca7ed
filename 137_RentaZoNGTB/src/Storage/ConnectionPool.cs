/*
 * Reuses open database connections. Rent takes an idle one from a concurrent bag or opens a new
 * one through the dialect, Return puts it back, and Dispose closes the idle ones. The pool sets no
 * limit on how many connections exist.
 */
using System;
using System.Collections.Concurrent;
using System.Data.Common;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Storage;

internal sealed class ConnectionPool : IDisposable
{
    private readonly IDialect _dialect;
    private readonly string _dbPath;
    private readonly ConcurrentBag<DbConnection> _bag = new();
    private bool _disposed;
    private readonly object _gate = new();

    public ConnectionPool(IDialect dialect, string dbPath)
    {
        _dialect = dialect;
        _dbPath = dbPath;
    }

    public DbConnection Rent()
    {
        if (_disposed) throw new ObjectDisposedException(nameof(ConnectionPool));
        if (_bag.TryTake(out var conn)) return conn;
        return _dialect.OpenConnection(_dbPath);
    }

    public void Return(DbConnection? conn)
    {
        if (conn == null) return;
        // This lock pairs with the one in Dispose: a connection returned once disposal has begun
        // is disposed here instead of entering a bag that is being drained.
        lock (_gate)
        {
            if (_disposed)
            {
                conn.Dispose();
                return;
            }
            _bag.Add(conn);
        }
    }

    public void Dispose()
    {
        lock (_gate)
        {
            if (_disposed) return;
            _disposed = true;
        }
        while (_bag.TryTake(out var conn))
        {
            conn.Dispose();
        }
    }
}
