using System;
using System.Data.Common;

namespace RentaZo.NGTB.Storage;

/// <summary>Ensures per-view columns and MetaDefinition.declaration_id exist (ALTER TABLE).</summary>
internal static class PerViewMigrator
{
    public static void EnsureMigrated(DbConnection conn, Queries q)
    {
        AddColumnIfMissing(conn, "Entry", "pending_owner", "TEXT");
        AddColumnIfMissing(conn, "Entry", "supersedes_id", "INTEGER");
        // A NOT NULL column added to a table with existing rows needs a default, so rows present
        // before the ALTER read 0 here. The two Entry columns are nullable, so existing rows read
        // NULL.
        AddColumnIfMissing(conn, "MetaDefinition", "declaration_id", "INTEGER NOT NULL DEFAULT 0");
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
}
