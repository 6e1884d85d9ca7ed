/*
 * Backfills per-entry unique ids for databases whose stored schema version is below 3, then
 * records version 3. EnsureMigrated first adds the three needed columns when absent. AssignAll
 * then walks entries, their LangItems and each LangItem's Terms in id order, giving all of them
 * ids from one counter per entry. Each entry finally stores its counter in next_unique_id. The
 * column additions must come first, because AssignAll's UPDATEs write those columns.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB.Indexing;

/// <summary>
/// Backfills per-entry unique_id and next_unique_id for snapshots saved before v3.
/// Assigns stable ascending IDs by current LangItem index, then Term index within each LangItem.
/// </summary>
internal static class UniqueIdReindexer
{
    private const int UniqueIdSchemaVersion = 3;

    public static void EnsureMigrated(DbConnection conn, Queries q)
    {
        if (ReadVersion(conn, q) >= UniqueIdSchemaVersion)
        {
            return;
        }

        // Rows that exist when a column is added take that column's default until AssignAll
        // overwrites it.
        EnsureColumns(conn);
        AssignAll(conn);

        // Version 3 is written last. A failure part way therefore leaves the version below 3, and
        // a rerun skips columns already added and reassigns every id from scratch.
        using var ver = conn.CreateCommand();
        ver.CommandText = q.SetSchemaVersion;
        ver.AddParam("@v", UniqueIdSchemaVersion);
        ver.ExecuteNonQuery();
    }

    private static int ReadVersion(DbConnection conn, Queries q)
    {
        using var sel = conn.CreateCommand();
        sel.CommandText = q.SelectSchemaVersion;
        object? v = sel.ExecuteScalar();
        return v is null or DBNull ? 0 : Convert.ToInt32(v);
    }

    private static void EnsureColumns(DbConnection conn)
    {
        AddColumnIfMissing(conn, "Entry", "next_unique_id", "INTEGER NOT NULL DEFAULT 0");
        AddColumnIfMissing(conn, "LangItem", "unique_id", "INTEGER NOT NULL DEFAULT 4294967295");
        AddColumnIfMissing(conn, "Term", "unique_id", "INTEGER NOT NULL DEFAULT 4294967295");
    }

    private static void AddColumnIfMissing(DbConnection conn, string table, string column, string columnDef)
    {
        bool exists = false;
        using (var info = conn.CreateCommand())
        {
            info.CommandText = "SELECT name FROM pragma_table_info(@table)";
            info.AddParam("@table", table);
            using var r = info.ExecuteReader();
            while (r.Read())
            {
                if (string.Equals(r.GetStringOrEmpty(0), column, StringComparison.Ordinal))
                {
                    exists = true;
                    break;
                }
            }
        }

        if (!exists)
        {
            using var alter = conn.CreateCommand();
            alter.CommandText = "ALTER TABLE " + table + " ADD COLUMN " + column + " " + columnDef;
            alter.ExecuteNonQuery();
        }
    }

    private static void AssignAll(DbConnection conn)
    {
        // Ids at each level are buffered into lists, and each reader is disposed before the
        // UPDATEs for those ids run on the same connection.
        var entryIds = new List<long>();
        using (var qe = conn.CreateCommand())
        {
            qe.CommandText = "SELECT id FROM Entry ORDER BY id";
            using var r = qe.ExecuteReader();
            while (r.Read())
            {
                entryIds.Add(r.GetInt64(0));
            }
        }

        // Each entry's counter starts at 0 and is shared by its LangItems and their Terms. For
        // LangItems A (Terms t1, t2) and B (Term t3) the ids are A=0, t1=1, t2=2, B=3 and t3=4. An
        // entry with no LangItems gets next_unique_id 0.
        foreach (long entryId in entryIds)
        {
            long next = 0;
            var liIds = new List<long>();
            using (var ql = conn.CreateCommand())
            {
                ql.CommandText = "SELECT id FROM LangItem WHERE entry_id=@e ORDER BY id";
                ql.AddParam("@e", entryId);
                using var r = ql.ExecuteReader();
                while (r.Read())
                {
                    liIds.Add(r.GetInt64(0));
                }
            }

            foreach (long liId in liIds)
            {
                SetUnique(conn, "LangItem", liId, next++);
                var tIds = new List<long>();
                using (var qt = conn.CreateCommand())
                {
                    qt.CommandText = "SELECT id FROM Term WHERE langitem_id=@li ORDER BY id";
                    qt.AddParam("@li", liId);
                    using var r = qt.ExecuteReader();
                    while (r.Read())
                    {
                        tIds.Add(r.GetInt64(0));
                    }
                }

                foreach (long tId in tIds)
                {
                    SetUnique(conn, "Term", tId, next++);
                }
            }

            // next_unique_id stores the number of ids assigned, which is one past the highest id
            // given within this entry. In the example above it is 5.
            using var upd = conn.CreateCommand();
            upd.CommandText = "UPDATE Entry SET next_unique_id=@n WHERE id=@e";
            upd.AddParam("@n", next);
            upd.AddParam("@e", entryId);
            upd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Sets one row's unique_id by primary key. The table is one of the fixed names passed by
    /// AssignAll.
    /// </summary>
    private static void SetUnique(DbConnection conn, string table, long id, long uniqueId)
    {
        using var u = conn.CreateCommand();
        u.CommandText = "UPDATE " + table + " SET unique_id=@u WHERE id=@id";
        u.AddParam("@u", uniqueId);
        u.AddParam("@id", id);
        u.ExecuteNonQuery();
    }
}
