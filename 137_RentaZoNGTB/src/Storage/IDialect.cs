using System.Data.Common;

namespace RentaZo.NGTB.Storage;

/// <summary>Everything that differs between SQLite providers of the storage layer. A managed binding implements this with ADO.NET connections and its own schema-creation routine.</summary>
internal interface IDialect
{
    /// <summary>Open a connection to an existing database file, fully configured (foreign keys on, busy timeout, durability pragmas — whichever of those the provider has).</summary>
    DbConnection OpenConnection(string dbPath);

    /// <summary>The database file inside a term base directory. Its name differs by binding.</summary>
    string GetDatabasePath(string directory);

    /// <summary>
    /// True only when the database file itself is present in the directory.
    /// </summary>
    bool DatabaseExists(string directory);

    /// <summary>Size of the database file and its write-ahead log, in bytes (0 when absent).</summary>
    long GetDatabaseSize(string directory);

    /// <summary>
    /// Removes the write-ahead log with the database, since GetDatabaseSize counts the two
    /// together.
    /// </summary>
    void DeleteDatabase(string directory);

    /// <summary>Create every table, index, and trigger the current schema needs, plus the bookkeeping rows (schema version etc.). Implementations may also repair older schemas.</summary>
    void EnsureSchema(DbConnection conn);

    /// <summary>SQL appended to an insert to read back the id of the row it inserted.</summary>
    string LastInsertedRowIdTail { get; }

    /// <summary>Create-or-replace for info keys.</summary>
    string UpsertInfo { get; }

    // ---- Backup / restore ----
    void BackupDatabase(DbConnection source, string destPath);
    /// <summary>
    /// The target connection is replaced from the source file, so any cached state or open readers
    /// go stale.
    /// </summary>
    void RestoreDatabase(DbConnection target, string sourcePath);

    /// <summary>Release the file locks a loaded database keeps.</summary>
    void ReleaseFileLocks();
}
