/*
 * Keeps the next entry id as text in an info table under one fixed key. When the key is absent or
 * not an integer, reads fall back to a max-id-plus-one query. Allocate returns the current value
 * and stores that value plus one, using two separate commands.
 */
using System;
using System.Data.Common;
using System.Globalization;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Storage;

internal sealed class EntryIdAllocator
{
    private const string InfoKey = "__ngtb.NextEntryId";
    private readonly Queries _q;

    public EntryIdAllocator(Queries queries)
    {
        _q = queries;
    }

    public long Peek(DbConnection conn) => Read(conn);

    public long Allocate(DbConnection conn)
    {
        long next = Read(conn);
        Write(conn, next + 1);
        return next;
    }

    public void ObserveAssigned(DbConnection conn, long id) => EnsureAtLeast(conn, id + 1);

    /// <summary>
    /// Only ever raises the stored value. ObserveAssigned(conn, 41) asks for 42, which replaces a
    /// stored 10, while a stored 50 is written back unchanged.
    /// </summary>
    public void EnsureAtLeast(DbConnection conn, long next)
    {
        long current = Read(conn);
        Write(conn, next > current ? next : current);
    }

    /// <summary>
    /// Stores 0 explicitly, so later reads return 0 instead of falling back to the max-id query.
    /// </summary>
    public void Reset(DbConnection conn) => Write(conn, 0);

    private long Read(DbConnection conn)
    {
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectInfoValueByKey;
            cmd.AddParam("@k", InfoKey);
            var v = cmd.ExecuteScalar();
            if (v != null && v != DBNull.Value && long.TryParse(v.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long stored))
            {
                return stored;
            }
        }
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectMaxEntryIdPlusOne;
            return Convert.ToInt64(cmd.ExecuteScalar());
        }
    }

    private void Write(DbConnection conn, long next)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.UpsertInfo;
        cmd.AddParam("@k", InfoKey);
        cmd.AddParam("@v", next.ToString(CultureInfo.InvariantCulture));
        cmd.ExecuteNonQuery();
    }
}
