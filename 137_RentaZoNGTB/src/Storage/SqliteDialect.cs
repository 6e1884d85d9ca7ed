/*
 * Supplies the SQLite-specific pieces of the storage layer: opening connections with foreign keys
 * enabled, locating one fixed-name database file per directory, and sizing or deleting it together
 * with its -wal and -shm sidecars. It also creates the schema, supplies SQL fragments for the last
 * inserted rowid and the Info upsert, backs up and restores through SQLite's online backup, and
 * clears connection pools to free file handles. Every schema statement is guarded by IF NOT EXISTS
 * or INSERT OR IGNORE, so EnsureSchema can run against an existing database without changing its
 * data.
 */
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace RentaZo.NGTB.Storage;

/// <summary>
/// SQLite flavour of <see cref="IDialect"/>: journal mode and foreign keys, file backups,
/// and the SQLite schema itself.
/// </summary>
internal sealed class SqliteDialect : IDialect
{
    /// <summary>
    /// Fixed file name shared by GetDatabasePath, DatabaseExists, GetDatabaseSize and
    /// DeleteDatabase, so each directory can hold only one database.
    /// </summary>
    private const string DbFileName = "MemoQTB.mtb2";

    public DbConnection OpenConnection(string dbPath)
    {
        // Private cache keeps each connection's page cache to itself; ReadWriteCreate creates the
        // file on first open instead of failing. Native SQLite takes the path as it is written, so
        // it gets the full path, in which the runtime has mapped a folder joined with '\'.
        var csb = new SqliteConnectionStringBuilder
        {
            DataSource = Path.GetFullPath(dbPath),
            Mode = SqliteOpenMode.ReadWriteCreate,
            Cache = SqliteCacheMode.Private
        };
        // The connection string comes from the builder, so the full path is quoted and escaped as
        // needed rather than pasted in by hand.
        var conn = new SqliteConnection(csb.ToString());
        conn.Open();

        // PRAGMA foreign_keys = ON is per-connection state, so it must be set on every open —
        // not just in EnsureSchema. This makes ON DELETE CASCADE enforcement connection-wide.
        using var pragma = conn.CreateCommand();
        pragma.CommandText = "PRAGMA foreign_keys = ON;";
        pragma.ExecuteNonQuery();

        // The caller owns the returned open connection and is responsible for closing it or
        // returning it to a pool.
        return conn;
    }

    public string GetDatabasePath(string directory) => Path.Combine(directory, DbFileName);

    /// <summary>
    /// Only the main file is checked, so a directory that holds just leftover -wal or -shm files
    /// counts as having no database.
    /// </summary>
    public bool DatabaseExists(string directory) => File.Exists(GetDatabasePath(directory));

    /// <summary>
    /// Sums <c>.mtb2</c> + any WAL/SHM sidecars.
    /// </summary>
    public long GetDatabaseSize(string directory)
    {
        var dbPath = GetDatabasePath(directory);
        // Each file adds its length only if it exists, so an empty or missing directory gives 0.
        // For example, a 4096-byte database with an 8192-byte WAL and no SHM gives 12288.
        long total = 0;
        if (File.Exists(dbPath))
        {
            total += new FileInfo(dbPath).Length;
        }
        // SQLite names the WAL-mode sidecars by appending -wal and -shm to the database path, and
        // EnsureSchema switches the database to WAL mode.
        var wal = dbPath + "-wal";
        if (File.Exists(wal))
        {
            total += new FileInfo(wal).Length;
        }
        var shm = dbPath + "-shm";
        if (File.Exists(shm))
        {
            total += new FileInfo(shm).Length;
        }
        return total;
    }

    /// <summary>
    /// Removes <c>.mtb2</c> and any WAL/SHM sidecars. Callers must have released the open
    /// connection (and its pool) first or on-disk file deletion can fail while a handle
    /// is still held.
    /// </summary>
    public void DeleteDatabase(string directory)
    {
        var dbPath = GetDatabasePath(directory);
        // The sidecars are removed before the main file, and any file that is absent is skipped,
        // so calling this again after a partial delete still finishes without error.
        var wal = dbPath + "-wal";
        if (File.Exists(wal))
        {
            File.Delete(wal);
        }
        var shm = dbPath + "-shm";
        if (File.Exists(shm))
        {
            File.Delete(shm);
        }
        if (File.Exists(dbPath))
        {
            File.Delete(dbPath);
        }
    }

    /// <summary>
    /// The whole script is sent as one command text, and Microsoft.Data.Sqlite runs each statement
    /// in it in turn. The SchemaVersion row 1 is inserted only when it is absent, so running this
    /// again leaves the existing version row as it is.
    /// </summary>
    public void EnsureSchema(DbConnection conn)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = """

-- journal_mode is database-wide and persisted, so it is set here. foreign_keys is per-connection
-- and is set by SqliteDialect.OpenConnection instead.
PRAGMA journal_mode = WAL;

CREATE TABLE IF NOT EXISTS SchemaVersion (
    version INTEGER PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS Info (
    key   TEXT PRIMARY KEY,
    value TEXT
);

CREATE TABLE IF NOT EXISTS MetaDefinition (
    name           TEXT NOT NULL,
    scope          INTEGER NOT NULL,
    kind           INTEGER NOT NULL,
    description    TEXT NOT NULL DEFAULT '',
    read_only      INTEGER NOT NULL DEFAULT 0,
    is_unique      INTEGER NOT NULL DEFAULT 0,
    is_required    INTEGER NOT NULL DEFAULT 0,
    default_value  TEXT,
    -- Comma-separated for ValueSet; empty for other kinds. Embedded commas in allowed
    -- values are escaped as backslash-comma; the codec handles round-tripping.
    allowed_values TEXT NOT NULL DEFAULT '',
    -- Numeric declaration id used by the offline-sync wire to tie a value to its definition,
    -- byte-compatible with the legacy engine (custom fields start at 32). 0 = unassigned.
    declaration_id INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (name, scope)
);

CREATE TABLE IF NOT EXISTS Entry (
    -- Ids are always supplied explicitly by EntryIdAllocator, never generated by SQLite: they are
    -- 0-based and monotonic to match the legacy engine, and AUTOINCREMENT cannot mint 0. The
    -- allocator is also what keeps a deleted entry's id forever-gone — entry ids are stable
    -- identifiers visible to callers, so no insert may ever recycle one.
    id                INTEGER PRIMARY KEY,
    creator           TEXT NOT NULL DEFAULT '',
    created_utc       TEXT NOT NULL,
    modifier          TEXT NOT NULL DEFAULT '',
    modified_utc      TEXT NOT NULL,
    domain            TEXT NOT NULL DEFAULT '',
    subject           TEXT NOT NULL DEFAULT '',
    client_id         TEXT NOT NULL DEFAULT '',
    project_id        TEXT NOT NULL DEFAULT '',
    note              TEXT NOT NULL DEFAULT '',
    image_caption     TEXT NOT NULL DEFAULT '',
    image_ref         BLOB,
    needs_moderation  INTEGER NOT NULL DEFAULT 0,
    pending_state     INTEGER NOT NULL DEFAULT 0,
    -- Per-entry high-water mark for term/langitem unique ids. Keeps those ids stable across
    -- edits and lets offline merge renumber above it.
    next_unique_id    INTEGER NOT NULL DEFAULT 0,
    -- Per-view moderation. A pending edit is stored as an overlay entry owned by its
    -- editor. pending_owner NULL = canonical/approved content shared by every reader; non-NULL =
    -- that user's unapproved version. supersedes_id links a Modified/Deleted overlay to the
    -- canonical entry it overrides (NULL for canonical entries and for NewBorn overlays, which have
    -- no canonical counterpart).
    pending_owner     TEXT,
    supersedes_id     INTEGER
);
CREATE INDEX IF NOT EXISTS Entry_modified_utc ON Entry(modified_utc);
CREATE INDEX IF NOT EXISTS Entry_domain ON Entry(domain) WHERE domain != '';
CREATE INDEX IF NOT EXISTS Entry_subject ON Entry(subject) WHERE subject != '';
CREATE INDEX IF NOT EXISTS Entry_supersedes ON Entry(supersedes_id) WHERE supersedes_id IS NOT NULL;
CREATE INDEX IF NOT EXISTS Entry_pending_owner ON Entry(pending_owner) WHERE pending_owner IS NOT NULL;

-- Checkout baseline (the entry as it stood at the last master handshake) for offline sync.
-- The offline copy keeps one row per entry so GetSynchroUploadData can ship the (ancestor O,
-- modified M) pairs the master's 3-way merge needs. Deliberately NOT cascaded on entry delete:
-- a row deleted offline must still send its original view O upward, so the baseline outlives the
-- entry until the next handshake rebuilds the whole set. Empty on TBs that never go offline.
CREATE TABLE IF NOT EXISTS CheckoutSnapshot (
    entry_id INTEGER PRIMARY KEY,
    payload  BLOB NOT NULL
);

CREATE TABLE IF NOT EXISTS LangItem (
    id              INTEGER PRIMARY KEY,
    entry_id        INTEGER NOT NULL REFERENCES Entry(id) ON DELETE CASCADE,
    lang            TEXT NOT NULL,
    main_lang       TEXT NOT NULL,
    definition      TEXT NOT NULL DEFAULT '',
    -- Per-entry stable identity for offline merge / legacy wire.
    -- 4294967295 (0xffffffff) = unassigned.
    unique_id       INTEGER NOT NULL DEFAULT 4294967295
);
CREATE INDEX IF NOT EXISTS LangItem_entry ON LangItem(entry_id);
CREATE INDEX IF NOT EXISTS LangItem_main_lang ON LangItem(main_lang);

CREATE TABLE IF NOT EXISTS Term (
    id                  INTEGER PRIMARY KEY,
    langitem_id         INTEGER NOT NULL REFERENCES LangItem(id) ON DELETE CASCADE,
    text                TEXT NOT NULL,
    text_normalized     TEXT NOT NULL,
    -- Fuzzy-matching normalized form (accent-folded + punctuation→space, per the term's
    -- language). Drives the trigram index and the fuzzy DP. Distinct from text_normalized,
    -- which the exact word-index path uses.
    text_fuzzy_normalized TEXT NOT NULL DEFAULT '',
    case_sense          INTEGER NOT NULL,
    partial_match       INTEGER NOT NULL,
    forbidden           INTEGER NOT NULL,
    example             TEXT NOT NULL DEFAULT '',
    grammar_gender      TEXT NOT NULL DEFAULT '',
    grammar_number      TEXT NOT NULL DEFAULT '',
    grammar_pos         TEXT NOT NULL DEFAULT '',
    prefix_bounds       BLOB,
    -- Per-entry stable identity for offline merge / legacy wire.
    -- 4294967295 (0xffffffff) = unassigned.
    unique_id           INTEGER NOT NULL DEFAULT 4294967295
);
CREATE INDEX IF NOT EXISTS Term_langitem ON Term(langitem_id);
CREATE INDEX IF NOT EXISTS Term_text_normalized ON Term(text_normalized);

CREATE TABLE IF NOT EXISTS MetaValue (
    id              INTEGER PRIMARY KEY,
    scope           INTEGER NOT NULL,
    target_id       INTEGER NOT NULL,
    name            TEXT NOT NULL,
    kind            INTEGER NOT NULL,
    value_string    TEXT,
    value_int       INTEGER,
    value_real      REAL,
    value_datetime  TEXT,
    value_blob      BLOB
);
CREATE INDEX IF NOT EXISTS MetaValue_scope_target ON MetaValue(scope, target_id);

CREATE TABLE IF NOT EXISTS ChangeLog (
    seq             INTEGER PRIMARY KEY AUTOINCREMENT,
    entry_id        INTEGER NOT NULL,
    modif_time_utc  TEXT NOT NULL,
    modifier        TEXT NOT NULL,
    action          INTEGER NOT NULL,
    target_kind     INTEGER NOT NULL,
    lang            TEXT,
    term_id         INTEGER,
    meta_name       TEXT,
    old_kind        INTEGER,
    old_value_str   TEXT,
    old_value_int   INTEGER,
    old_value_real  REAL,
    old_value_dt    TEXT,
    old_value_blob  BLOB,
    new_kind        INTEGER,
    new_value_str   TEXT,
    new_value_int   INTEGER,
    new_value_real  REAL,
    new_value_dt    TEXT,
    new_value_blob  BLOB
);
CREATE INDEX IF NOT EXISTS ChangeLog_entry ON ChangeLog(entry_id, seq);

CREATE TABLE IF NOT EXISTS Satellite (
    id          BLOB PRIMARY KEY,
    mime_type   TEXT NOT NULL,
    file_name   TEXT NOT NULL DEFAULT '',
    byte_length INTEGER NOT NULL,
    bytes       BLOB NOT NULL
);

CREATE TABLE IF NOT EXISTS WordIndex (
    term_id        INTEGER NOT NULL REFERENCES Term(id) ON DELETE CASCADE,
    lang           TEXT NOT NULL,
    word_hash      INTEGER NOT NULL,
    word_position  INTEGER NOT NULL,
    is_first_word  INTEGER NOT NULL,
    word_count     INTEGER NOT NULL
);
CREATE INDEX IF NOT EXISTS WordIndex_lookup ON WordIndex(lang, word_position, word_hash);
CREATE INDEX IF NOT EXISTS WordIndex_term ON WordIndex(term_id);

CREATE TABLE IF NOT EXISTS TrigramIndex (
    lang     TEXT NOT NULL,
    trigram  TEXT NOT NULL,
    term_id  INTEGER NOT NULL REFERENCES Term(id) ON DELETE CASCADE
);
CREATE INDEX IF NOT EXISTS TrigramIndex_lookup ON TrigramIndex(lang, trigram);
CREATE INDEX IF NOT EXISTS TrigramIndex_term ON TrigramIndex(term_id);

CREATE TABLE IF NOT EXISTS TermTrigramCount (
    term_id        INTEGER PRIMARY KEY REFERENCES Term(id) ON DELETE CASCADE,
    trigram_count  INTEGER NOT NULL
);

CREATE TABLE IF NOT EXISTS Relationship (
    source_entry_id  INTEGER NOT NULL REFERENCES Entry(id) ON DELETE CASCADE,
    target_entry_id  INTEGER NOT NULL REFERENCES Entry(id) ON DELETE CASCADE,
    type             INTEGER NOT NULL,
    PRIMARY KEY (source_entry_id, target_entry_id, type)
);
CREATE INDEX IF NOT EXISTS Relationship_target ON Relationship(target_entry_id);

INSERT OR IGNORE INTO SchemaVersion (version) VALUES (1);
""";
        cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Appended to an INSERT, so that one command both inserts a row and returns the rowid SQLite
    /// assigned to it on the same connection. The leading semicolon ends the INSERT statement.
    /// </summary>
    public string LastInsertedRowIdTail => "; SELECT last_insert_rowid();";

    public string UpsertInfo =>
        "INSERT INTO Info (key, value) VALUES (@k, @v) ON CONFLICT(key) DO UPDATE SET value = excluded.value";

    /// <summary>
    /// Copies every page of the live source database into destPath, and SQLite creates that file if
    /// it does not exist. The destination connection is disposed when the method returns.
    /// </summary>
    public void BackupDatabase(DbConnection source, string destPath)
    {
        // Throws InvalidCastException if it is given a connection of any other provider.
        var src = (SqliteConnection)source;
        using var dst = new SqliteConnection($"Data Source={destPath}");
        dst.Open();
        src.BackupDatabase(dst);
    }

    /// <summary>
    /// The direction is reversed from BackupDatabase: the file at sourcePath is read, and its pages
    /// replace the content of the live target connection.
    /// </summary>
    public void RestoreDatabase(DbConnection target, string sourcePath)
    {
        var dst = (SqliteConnection)target;
        // Mode=ReadWrite opens the file without creating it, so a missing source file fails here
        // instead of restoring an empty database over the target.
        using var src = new SqliteConnection($"Data Source={sourcePath};Mode=ReadWrite");
        src.Open();
        src.BackupDatabase(dst);
    }

    /// <summary>
    /// Empties every Microsoft.Data.Sqlite pool in the process, not only this database's, so idle
    /// pooled handles on the files are closed before DeleteDatabase runs.
    /// </summary>
    public void ReleaseFileLocks() => SqliteConnection.ClearAllPools();
}
