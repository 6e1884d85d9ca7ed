/*
 * Builds once, from a dialect, the text of every SQL statement the storage layer runs, and exposes
 * each one as a read-only property. Values never go into the text; callers bind them under the
 * @names each statement uses. Only two fragments vary with the dialect: the Info upsert, and a
 * tail appended to the LangItem and Term inserts. BuildBrowseSelectIds turns a BrowseSqlInput into
 * a filtered entry-id query, returning either a shared prebuilt query or new SQL with its
 * name/value pairs in a BrowseQuerySql. The Build... batch readers take a count and use BatchSql
 * to emit @p0..@p(count-1), which the caller then binds.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text;

namespace RentaZo.NGTB.Storage;

/// <summary>
/// Central SQL catalog. All values are passed as parameters; dialect-specific fragments
/// such as UPSERT and "last inserted id" are taken from the
/// <see cref="IDialect"/>.
/// </summary>
internal sealed class Queries
{
    public string SelectAllInfo { get; }

    /// <summary>
    /// Every property is assigned exactly once here, so an instance does not change after
    /// construction. An assignment that reads another property, as SelectTermListByMainLangPrefixed
    /// does, must come after the one it reads.
    /// </summary>
    public Queries(IDialect dialect)
    {
        // Appended verbatim after the closing parenthesis of the VALUES list of InsertLangItem and
        // InsertTerm only; no other statement carries it.
        string returningId = dialect.LastInsertedRowIdTail;

        // Taken as-is from the dialect, so its parameter names are not defined in this class.
        this.UpsertInfo = dialect.UpsertInfo;

        // The column order fixes the reader ordinals for this row, and BuildSelectEntriesByIds
        // repeats the same fifteen columns in the same order, so a change to one list must be made
        // to both.
        this.SelectEntryById = @"
SELECT id, creator, created_utc, modifier, modified_utc, domain, subject,
       client_id, project_id, note, image_caption, image_ref,
       needs_moderation, pending_state, next_unique_id
FROM Entry WHERE id = @id";

        // The caller supplies id explicitly; SelectMaxEntryIdPlusOne returns one more than the
        // current highest id. The parameter names (@created, @img, @needs_mod, ...) differ from
        // the column names and are the same as in UpdateEntry, so one set of bound values fits
        // both.
        this.InsertEntryWithId = @"
INSERT INTO Entry (id, creator, created_utc, modifier, modified_utc, domain, subject,
                   client_id, project_id, note, image_caption, image_ref,
                   needs_moderation, pending_state, next_unique_id)
VALUES (@id, @creator, @created, @modifier, @modified, @domain, @subject,
        @client, @project, @note, @caption, @img,
        @needs_mod, @pending, @next_uid)";

        // Overwrites every data column except id and leaves pending_owner and supersedes_id
        // untouched, so an update never changes whether a row is a draft.
        this.UpdateEntry = @"
UPDATE Entry SET creator=@creator, created_utc=@created, modifier=@modifier,
                 modified_utc=@modified, domain=@domain, subject=@subject,
                 client_id=@client, project_id=@project, note=@note,
                 image_caption=@caption, image_ref=@img,
                 needs_moderation=@needs_mod, pending_state=@pending,
                 next_unique_id=@next_uid
WHERE id=@id";

        // Returns no row when the id does not exist.
        this.SelectEntryNextUniqueId = "SELECT next_unique_id FROM Entry WHERE id=@id";

        // Changes only the two moderation columns, leaving content and modification time as they
        // are.
        this.UpdateEntryModeration = @"
UPDATE Entry SET needs_moderation=@needs_mod, pending_state=@pending WHERE id=@id";

        // pending entry: a draft that points to its canonical entry via supersedes_id
        this.InsertPendingEntry = @"
INSERT INTO Entry (id, creator, created_utc, modifier, modified_utc, domain, subject,
                   client_id, project_id, note, image_caption, image_ref,
                   needs_moderation, pending_state, next_unique_id, pending_owner, supersedes_id)
VALUES (@id, @creator, @created, @modifier, @modified, @domain, @subject,
        @client, @project, @note, @caption, @img,
        @needs_mod, @pending, @next_uid, @owner, @supersedes)";

        // a user's pending draft of a canonical entry (checkout/commit)
        this.SelectPendingForCanonicalByOwner = "SELECT id, pending_state FROM Entry WHERE supersedes_id=@c AND pending_owner=@u";
        // pending drafts of a canonical entry, ordered by last modification (modified_utc) ascending
        this.SelectPendingByCanonical = "SELECT id, pending_owner, pending_state, modified_utc FROM Entry WHERE supersedes_id=@c ORDER BY modified_utc";
        // pending drafts owned by a user
        this.SelectPendingByOwner = "SELECT id, supersedes_id, pending_state FROM Entry WHERE pending_owner=@u";
        // pending marker info of an entry
        this.SelectPendingInfo = "SELECT pending_owner, supersedes_id, pending_state FROM Entry WHERE id=@id";
        // all entries of the term base that have a pending owner
        this.SelectAllPending = "SELECT id, pending_owner, supersedes_id, pending_state FROM Entry WHERE pending_owner IS NOT NULL";
        // clear markers after commit/cancel
        this.ClearPendingMarkers = "UPDATE Entry SET pending_owner=NULL, supersedes_id=NULL, needs_moderation=0, pending_state=0 WHERE id=@id";
        // checkout snapshot: the entry's state before checkout
        this.SaveCheckoutSnapshot = "INSERT OR REPLACE INTO CheckoutSnapshot (entry_id, payload) VALUES (@id, @payload)";
        // SaveCheckoutSnapshot uses INSERT OR REPLACE, so where entry_id is a key only the latest
        // snapshot per entry can be read back here; an entry without one yields no row.
        this.LoadCheckoutSnapshot = "SELECT payload FROM CheckoutSnapshot WHERE entry_id=@id";
        // Has no WHERE clause, so it removes the snapshots of every entry at once.
        this.ClearCheckoutSnapshots = "DELETE FROM CheckoutSnapshot";

        // Removes only the Entry row; ChangeLog rows for the id stay, and
        // SelectEntryIdsDeletedSince relies on that to report the deletion.
        this.DeleteEntry = "DELETE FROM Entry WHERE id=@id";

        // Finds lang- and term-scoped metas through the entry's current LangItem rows, so it must
        // run before DeleteLangItemsForEntry; once those rows are gone the subqueries match
        // nothing. @entry, @lang and @term carry the scope codes bound by the caller.
        this.DeleteMetasForEntry = @"
DELETE FROM MetaValue WHERE
    (scope=@entry AND target_id=@id) OR
    (scope=@lang AND target_id IN (SELECT id FROM LangItem WHERE entry_id=@id)) OR
    (scope=@term AND target_id IN (SELECT t.id FROM Term t INNER JOIN LangItem li ON li.id=t.langitem_id WHERE li.entry_id=@id))";

        // Run after DeleteMetasForEntry and SelectSatelliteRefsForEntry, which both reach lang and
        // term data through these rows.
        this.DeleteLangItemsForEntry = "DELETE FROM LangItem WHERE entry_id=@id";

        // Ends with the dialect's last-inserted-id tail. main_lang is stored on every row, and the
        // main-language term queries filter on it.
        this.InsertLangItem = @"
INSERT INTO LangItem (entry_id, lang, main_lang, definition, unique_id)
VALUES (@eid, @lang, @main, @def, @uid)" + returningId;
        
        // Ordered by id so repeated reads return an entry's items in a stable order; main_lang is
        // not selected here.
        this.SelectLangItemsByEntry = "SELECT id, lang, definition, unique_id FROM LangItem WHERE entry_id=@eid ORDER BY id";
        
        // DISTINCT collapses the repeated main_lang values of an entry's items, and an entry with
        // no LangItem rows yields no row.
        this.SelectEntryMainLangs = "SELECT DISTINCT main_lang FROM LangItem WHERE entry_id=@id";

        // Stores the display text together with two precomputed normalized forms. Lookups, prefix
        // lists and ordering work on text_normalized, and UpdateTermFuzzyNormalized can later
        // rewrite only the fuzzy form. Ends with the dialect tail, as InsertLangItem does.
        this.InsertTerm = @"
INSERT INTO Term (langitem_id, text, text_normalized, text_fuzzy_normalized, case_sense, partial_match,
                  forbidden, example, grammar_gender, grammar_number, grammar_pos, prefix_bounds, unique_id)
VALUES (@lid, @text, @norm, @fuzznorm, @case, @partial, @forbid, @example, @gen, @num, @pos, @bounds, @uid)" + returningId;
        
        // Ordered by id, so a term's zero-based position in this result equals the term_index that
        // SelectTermInfoByLang computes with ROW_NUMBER over the same order.
        this.SelectTermsByLangItem = @"
SELECT id, text, case_sense, partial_match, forbidden, example,
       grammar_gender, grammar_number, grammar_pos, prefix_bounds, unique_id
FROM Term WHERE langitem_id=@lid ORDER BY id";

        // Has no ORDER BY, so the prefixed variant can extend its WHERE clause and
        // SelectTermListOrderBy can be appended last.
        this.SelectTermListByMainLang = "SELECT t.id, t.text, li.entry_id, li.lang, t.forbidden, e.modified_utc FROM Term t INNER JOIN LangItem li ON li.id = t.langitem_id INNER JOIN Entry e ON e.id = li.entry_id WHERE li.main_lang = @main";
        // Built by appending to the property assigned just above. The || concatenation puts the
        // wildcard after the bound prefix: @prefix 'hau' becomes LIKE 'hau%'.
        this.SelectTermListByMainLangPrefixed = SelectTermListByMainLang + " AND t.text_normalized LIKE @prefix || '%'";
        // A fragment with a leading space, to be appended to either term-list query after any
        // added conditions.
        this.SelectTermListOrderBy = " ORDER BY t.text_normalized";
        this.SelectMaxEntryModifiedUtc = "SELECT MAX(modified_utc) FROM Entry";

        // A local head shared by the manual lookup statements, of which only LookupManualExact is
        // built here.
        string manualLookupBase = "SELECT t.id, t.text, li.entry_id, li.lang FROM Term t INNER JOIN LangItem li ON li.id = t.langitem_id WHERE li.main_lang = @main";
        // @pattern must already be normalized the same way text_normalized was, because the
        // comparison is plain equality.
        this.LookupManualExact = manualLookupBase + " AND t.text_normalized = @pattern ORDER BY t.text_normalized";

        // Each kind has its own typed value column, and the row also records @m_kind, from which a
        // reader decides which column holds the value.
        this.InsertMetaValue = @"
INSERT INTO MetaValue (scope, target_id, name, kind, value_string, value_int, value_real, value_datetime, value_blob)
VALUES (@scope, @target, @name, @m_kind, @m_value_str, @m_value_int, @m_value_real, @m_value_dt, @m_value_blob)";

        // Ordered by MetaValue id for a stable order per target; scope and target_id are not
        // returned because the caller already has them.
        this.SelectMetaValuesForTarget = @"
SELECT name, kind, value_string, value_int, value_real, value_datetime, value_blob
FROM MetaValue WHERE scope=@scope AND target_id=@id ORDER BY id";
        
        // Reads all three scopes of one entry in one round trip. Ordering by scope, then target,
        // then id groups the rows so a reader can assign them to their targets in one pass. The
        // entry id is bound as @eid here, not @id.
        this.SelectAllMetaValuesForEntry = @"
SELECT scope, target_id, name, kind, value_string, value_int, value_real, value_datetime, value_blob
FROM MetaValue
WHERE (scope=@entry AND target_id=@eid)
   OR (scope=@lang  AND target_id IN (SELECT id FROM LangItem WHERE entry_id=@eid))
   OR (scope=@term  AND target_id IN (SELECT t.id FROM Term t INNER JOIN LangItem li ON li.id=t.langitem_id WHERE li.entry_id=@eid))
ORDER BY scope, target_id, id";

        // Records one change as a before/after pair, each with its own kind and typed value
        // columns in the same layout as MetaValue; seq is not listed, so its value is left to the
        // database.
        this.InsertChangeLog = @"
INSERT INTO ChangeLog (entry_id, modif_time_utc, modifier, action, target_kind, lang,
                       term_id, meta_name,
                       old_kind, old_value_str, old_value_int, old_value_real, old_value_dt, old_value_blob,
                       new_kind, new_value_str, new_value_int, new_value_real, new_value_dt, new_value_blob)
VALUES (@eid, @t, @who, @act, @tgt, @lang,
        @tid, @meta,
        @old_kind, @old_value_str, @old_value_int, @old_value_real, @old_value_dt, @old_value_blob,
        @new_kind, @new_value_str, @new_value_int, @new_value_real, @new_value_dt, @new_value_blob)";

        // Ordered by seq rather than modif_time_utc, so rows with equal timestamps still come back
        // in a fixed order.
        this.SelectChangeLogByEntry = @"
SELECT seq, modif_time_utc, modifier, action, target_kind, lang, term_id, meta_name,
       old_kind, old_value_str, old_value_int, old_value_real, old_value_dt, old_value_blob,
       new_kind, new_value_str, new_value_int, new_value_real, new_value_dt, new_value_blob
FROM ChangeLog WHERE entry_id=@eid ORDER BY seq";

        // byte_length is stored next to the blob, so the size is known without measuring bytes.
        this.SelectSatellite = "SELECT mime_type, file_name, byte_length, bytes FROM Satellite WHERE id=@id";
        
        // Collects every satellite id an entry refers to: its own image_ref plus the blob values
        // of image-kind metas (@imagekind) in all three scopes. UNION removes duplicates, so an
        // image referenced twice appears once. Because it reads through LangItem, it has to run
        // before the entry's lang items and metas are deleted.
        this.SelectSatelliteRefsForEntry = @"
SELECT image_ref FROM Entry WHERE id=@id AND image_ref IS NOT NULL
UNION
SELECT value_blob FROM MetaValue WHERE kind=@imagekind AND value_blob IS NOT NULL AND (
    (scope=@entry AND target_id=@id) OR
    (scope=@lang AND target_id IN (SELECT id FROM LangItem WHERE entry_id=@id)) OR
    (scope=@term AND target_id IN (SELECT t.id FROM Term t INNER JOIN LangItem li ON li.id=t.langitem_id WHERE li.entry_id=@id)))";

        this.DeleteSatellite = "DELETE FROM Satellite WHERE id=@id";
        
        this.InsertSatellite = "INSERT INTO Satellite (id, mime_type, file_name, byte_length, bytes) VALUES (@id, @mime, @name, @len, @bytes)";

        this.SelectAllInfo = "SELECT key, value FROM Info";

        // --- Fuzzy index tables (WordIndex, TrigramIndex, TermTrigramCount) ---
        this.InsertWordIndex = @"
INSERT INTO WordIndex (term_id, lang, word_hash, word_position, is_first_word, word_count)
VALUES (@tid, @lang, @hash, @pos, @first, @wc)";

        // One row per trigram and term; DeleteTrigramIndexForTerm removes all of them again by
        // term_id.
        this.InsertTrigramIndex = "INSERT INTO TrigramIndex (lang, trigram, term_id) VALUES (@lang, @tg, @tid)";

        // Where term_id is the table's key, INSERT OR REPLACE overwrites a reindexed term's
        // earlier count instead of adding a second row.
        this.UpsertTermTrigramCount = "INSERT OR REPLACE INTO TermTrigramCount (term_id, trigram_count) VALUES (@tid, @c)";

        // The three per-term deletes clear a term's fuzzy-index rows, so a term can be reindexed
        // by deleting its rows and writing them again with the inserts above.
        this.DeleteWordIndexForTerm = "DELETE FROM WordIndex WHERE term_id = @tid";

        this.DeleteTrigramIndexForTerm = "DELETE FROM TrigramIndex WHERE term_id = @tid";

        this.DeleteTermTrigramCountForTerm = "DELETE FROM TermTrigramCount WHERE term_id = @tid";

        // all terms with their main language, for reindexing
        this.SelectAllTermsForReindex = @"
SELECT t.id, t.text, li.main_lang
FROM Term t INNER JOIN LangItem li ON li.id = t.langitem_id";

        this.UpdateTermFuzzyNormalized = "UPDATE Term SET text_fuzzy_normalized = @fuzz WHERE id = @tid";

        // MAX returns null, not zero, when SchemaVersion has no rows.
        this.SelectSchemaVersion = "SELECT MAX(version) FROM SchemaVersion";

        // INSERT OR IGNORE skips a row that would violate a constraint, so recording a version
        // that is already present raises no error.
        this.SetSchemaVersion = "INSERT OR IGNORE INTO SchemaVersion (version) VALUES (@v)";
        
        // Filters on WordIndex's own lang column, while the trigram and count queries below filter
        // through LangItem.main_lang.
        this.SelectWordIndexByLang = @"
SELECT term_id, word_hash, word_position, is_first_word, word_count
FROM WordIndex WHERE lang = @lang";

        this.SelectTrigramIndexByLang = @"
SELECT ti.trigram, ti.term_id
FROM TrigramIndex ti INNER JOIN Term t ON t.id = ti.term_id
INNER JOIN LangItem li ON li.id = t.langitem_id
WHERE li.main_lang = @lang";

        this.SelectTermTrigramCountsByLang = @"
SELECT tc.term_id, tc.trigram_count
FROM TermTrigramCount tc
INNER JOIN Term t ON t.id = tc.term_id
INNER JOIN LangItem li ON li.id = t.langitem_id
WHERE li.main_lang = @lang";

        // ROW_NUMBER starts at 1 in each lang item, so subtracting 1 gives a zero-based index in
        // id order: terms with ids 7, 9 and 12 in one item get 0, 1 and 2.
        // BuildSelectTermsByLangItems uses the same id order.
        this.SelectTermInfoByLang = @"
SELECT t.id, li.entry_id, t.text, t.text_normalized, t.case_sense, t.partial_match, li.lang,
       (ROW_NUMBER() OVER (PARTITION BY t.langitem_id ORDER BY t.id)) - 1 AS term_index,
       t.text_fuzzy_normalized, t.prefix_bounds
FROM Term t INNER JOIN LangItem li ON li.id = t.langitem_id
WHERE li.main_lang = @lang";
        
        this.SelectNormalizedTermTextsByLang = @"
SELECT t.text_normalized FROM Term t
INNER JOIN LangItem li ON li.id = t.langitem_id
WHERE li.main_lang = @lang";

        // Relationships are directed: (src, tgt) is stored in the order given. OR IGNORE turns a
        // constraint clash, such as a duplicate triple, into a silent no-op.
        this.InsertRelationship = "INSERT OR IGNORE INTO Relationship (source_entry_id, target_entry_id, type) VALUES (@src, @tgt, @type)";
        this.DeleteRelationship = "DELETE FROM Relationship WHERE source_entry_id=@src AND target_entry_id=@tgt AND type=@type";
        // Matches the entry in either role, so both outgoing and incoming relationships come back,
        // sorted for a stable order.
        this.SelectRelationshipsForEntry = "SELECT source_entry_id, target_entry_id, type FROM Relationship WHERE source_entry_id=@id OR target_entry_id=@id ORDER BY source_entry_id, target_entry_id, type";

        this.CountAllEntries = "SELECT COUNT(*) FROM Entry";
        // COALESCE turns the null MAX of an empty table into 0; otherwise the ids 0 to 4 give 5.
        this.SelectMaxEntryIdPlusOne = "SELECT COALESCE(MAX(id) + 1, 0) FROM Entry";
        // Works from ChangeLog rather than Entry.modified_utc. The strict > excludes changes
        // logged exactly at @since, and the IN filter keeps only entries that still exist, so an
        // entry changed and then deleted appears only in the statement below.
        this.SelectEntryIdsModifiedSince = "SELECT DISTINCT entry_id FROM ChangeLog WHERE modif_time_utc > @since AND entry_id IN (SELECT id FROM Entry) ORDER BY entry_id";
        // Selects the same changelog window as the statement above but keeps only ids with no
        // Entry row left.
        this.SelectEntryIdsDeletedSince = "SELECT DISTINCT entry_id FROM ChangeLog WHERE modif_time_utc > @since AND entry_id NOT IN (SELECT id FROM Entry) ORDER BY entry_id";
        // Returns no row when the key is missing.
        this.SelectInfoValueByKey = "SELECT value FROM Info WHERE key = @k";

        this.SelectAllMetaDefinitions = @"
SELECT name, scope, kind, description, read_only, is_unique, is_required,
       default_value, allowed_values, declaration_id
FROM MetaDefinition
ORDER BY scope, name";

        // On a clash of (name, scope) every other column is overwritten with the new values, so
        // name and scope act as the definition's identity. The ON CONFLICT target needs a unique
        // constraint on exactly those two columns.
        this.UpsertMetaDefinition = @"
INSERT INTO MetaDefinition (name, scope, kind, description, read_only, is_unique,
                            is_required, default_value, allowed_values, declaration_id)
VALUES (@name, @scope, @kind, @desc, @ro, @uniq, @req, @def, @vals, @declid)
ON CONFLICT(name, scope) DO UPDATE SET
    kind = excluded.kind,
    description = excluded.description,
    read_only = excluded.read_only,
    is_unique = excluded.is_unique,
    is_required = excluded.is_required,
    default_value = excluded.default_value,
    allowed_values = excluded.allowed_values,
    declaration_id = excluded.declaration_id";

        this.DeleteAllMetaDefinitions = "DELETE FROM MetaDefinition";

        // Returns text rows; a single row reading "ok" means the check found no problem.
        this.CheckIntegrity = "PRAGMA integrity_check";

        this.Vacuum = "VACUUM";

        this.TruncateAllEntries =
            "DELETE FROM Entry; DELETE FROM MetaValue; DELETE FROM ChangeLog; DELETE FROM Satellite;";
    }

    public string UpsertInfo
    {
        get;
    }

    public string SelectEntryById
    {
        get;
    }

    public string InsertEntryWithId
    {
        get;
    }

    public string UpdateEntry
    {
        get;
    }

    public string SelectEntryNextUniqueId
    {
        get;
    }

    public string UpdateEntryModeration { get; }

    public string InsertPendingEntry
    {
        get;
    }

    public string SelectPendingForCanonicalByOwner
    {
        get;
    }

    public string SelectPendingByCanonical
    {
        get;
    }

    public string SelectPendingByOwner
    {
        get;
    }

    public string SelectPendingInfo
    {
        get;
    }

    public string SelectAllPending
    {
        get;
    }

    public string ClearPendingMarkers
    {
        get;
    }

    public string SaveCheckoutSnapshot
    {
        get;
    }

    public string LoadCheckoutSnapshot
    {
        get;
    }

    public string ClearCheckoutSnapshots
    {
        get;
    }

    public string DeleteEntry
    {
        get;
    }

    public string DeleteMetasForEntry
    {
        get;
    }

    public string DeleteLangItemsForEntry
    {
        get;
    }

    public string InsertLangItem
    {
        get;
    }

    public string SelectLangItemsByEntry
    {
        get;
    }

    public string SelectEntryMainLangs
    {
        get;
    }

    public string InsertTerm
    {
        get;
    }

    public string SelectTermsByLangItem
    {
        get;
    }

    /// <summary>Term list of a main language: term, owner entry, language, forbidden flag and
    /// the entry's last modification date.</summary>
    public string SelectTermListByMainLang
    {
        get;
    }

    public string SelectTermListByMainLangPrefixed
    {
        get;
    }

    public string SelectTermListOrderBy
    {
        get;
    }

    /// <summary>Last modification time of any entry (null on an empty term base).</summary>
    public string SelectMaxEntryModifiedUtc
    {
        get;
    }

    /// <summary>Term list for manual lookup: exact match on text_normalized within a main language,
    /// ordered by text_normalized.</summary>
    public string LookupManualExact
    {
        get;
    }

    public string InsertMetaValue
    {
        get;
    }

    public string SelectMetaValuesForTarget
    {
        get;
    }

    public string SelectAllMetaValuesForEntry
    {
        get;
    }

    public string InsertChangeLog
    {
        get;
    }

    public string SelectChangeLogByEntry
    {
        get;
    }

    public string SelectSatellite
    {
        get;
    }

    public string InsertSatellite
    {
        get;
    }

    public string SelectSatelliteRefsForEntry
    {
        get;
    }

    public string DeleteSatellite
    {
        get;
    }

    /// <summary>Writes a WordIndex row.</summary>
    public string InsertWordIndex
    {
        get;
    }

    /// <summary>Writes a TrigramIndex row.</summary>
    public string InsertTrigramIndex
    {
        get;
    }

    /// <summary>Writes a trigram count row.</summary>
    public string UpsertTermTrigramCount
    {
        get;
    }

    /// <summary>Clears the WordIndex rows of a term.</summary>
    public string DeleteWordIndexForTerm
    {
        get;
    }

    /// <summary>Clears the TrigramIndex rows of a term.</summary>
    public string DeleteTrigramIndexForTerm
    {
        get;
    }

    /// <summary>Clears the TermTrigramCount row of a term.</summary>
    public string DeleteTermTrigramCountForTerm
    {
        get;
    }

    /// <summary>Loads the WordIndex rows of a language for fuzzy search.</summary>
    public string SelectWordIndexByLang
    {
        get;
    }

    /// <summary>Loads the TrigramIndex rows of a main language for fuzzy search.</summary>
    public string SelectTrigramIndexByLang
    {
        get;
    }

    /// <summary>Loads the TermTrigramCount rows of a main language for fuzzy search.</summary>
    public string SelectTermTrigramCountsByLang
    {
        get;
    }

    /// <summary>Term info of every term in a main language, with the term's index within its language item.</summary>
    public string SelectTermInfoByLang
    {
        get;
    }

    /// <summary>Normalized texts (text_normalized) of all terms in a main language.</summary>
    public string SelectNormalizedTermTextsByLang
    {
        get;
    }

    /// <summary>All terms with their text and main language, for reindexing.</summary>
    public string SelectAllTermsForReindex
    {
        get;
    }

    /// <summary>Updates the fuzzy-normalized form (text_fuzzy_normalized) of a term.</summary>
    public string UpdateTermFuzzyNormalized
    {
        get;
    }

    /// <summary>Database schema version.</summary>
    public string SelectSchemaVersion
    {
        get;
    }

    /// <summary>Records a schema version (@v) reached by a migration.</summary>
    public string SetSchemaVersion
    {
        get;
    }

    public string InsertRelationship
    {
        get;
    }
    public string DeleteRelationship
    {
        get;
    }
    public string SelectRelationshipsForEntry
    {
        get;
    }

    public string CountAllEntries
    {
        get;
    }
    public string SelectMaxEntryIdPlusOne
    {
        get;
    }
    public string SelectEntryIdsModifiedSince
    {
        get;
    }
    public string SelectEntryIdsDeletedSince
    {
        get;
    }
    public string SelectInfoValueByKey
    {
        get;
    }

    public string SelectAllMetaDefinitions
    {
        get;
    }
    public string UpsertMetaDefinition
    {
        get;
    }
    public string DeleteAllMetaDefinitions
    {
        get;
    }

    /// <summary>"PRAGMA integrity_check" statement.</summary>
    public string CheckIntegrity
    {
        get;
    }

    /// <summary>Database compaction command ("VACUUM").</summary>
    public string Vacuum
    {
        get;
    }

    /// <summary>Deletes all rows of Entry, MetaValue, ChangeLog and Satellite.</summary>
    public string TruncateAllEntries
    {
        get;
    }

    /// <summary>
    /// Browse query with optional filters. Only non-empty filter sets become part of
    /// the query (column IN (@prefix0,@prefix1,...)). Drafts are excluded. ORDER BY is added
    /// only for a non-empty, valid <paramref name="input"/> order column.
    /// </summary>
    public BrowseQuerySql BuildBrowseSelectIds(BrowseSqlInput input)
    {
        // Shortcut: with no filter, no moderation requirement, and either no order column or
        // ascending id, a shared prebuilt query without parameters is returned. Any other order
        // column, or id descending, falls through to the builder.
        if (!input.RequireNeedsModeration)
        {
            if (input.Domains.IsDefaultOrEmpty)
            {
                if (input.Subjects.IsDefaultOrEmpty)
                {
                    if (input.Authors.IsDefaultOrEmpty)
                    {
                        if (input.ClientIds.IsDefaultOrEmpty)
                        {
                            if (input.ProjectIds.IsDefaultOrEmpty)
                            {
                                if (string.IsNullOrEmpty(input.OrderByColumn))
                                {
                                    return s_browseAllNoOrder;
                                }

                                if (input.OrderByColumn == "id" && !input.Descending)
                                {
                                    return s_browseAllOrderById;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Example: Domains [A, B], Authors [x] and order modified_utc descending give "SELECT id
        // FROM Entry WHERE supersedes_id IS NULL AND domain IN (@dom0,@dom1) AND modifier IN
        // (@auth0) ORDER BY modified_utc DESC" with the pairs (@dom0,A), (@dom1,B), (@auth0,x).
        var sql = new StringBuilder("SELECT id FROM Entry");
        var clauses = new List<string>(6);
        var paramNames = new List<(string Name, string Value)>(8);
        // drafts are not part of normal views
        clauses.Add("supersedes_id IS NULL");
        // Each column has its own prefix, so the numbered names of different filters never
        // collide. Authors filter the modifier column, not creator, and the clause order follows
        // these calls.
        this.AddVals("domain", input.Domains, "@dom", clauses, paramNames);
        this.AddVals("subject", input.Subjects, "@sub", clauses, paramNames);
        this.AddVals("modifier", input.Authors, "@auth", clauses, paramNames);
        this.AddVals("client_id", input.ClientIds, "@cli", clauses, paramNames);
        this.AddVals("project_id", input.ProjectIds, "@prj", clauses, paramNames);
        if (input.RequireNeedsModeration)
        {
            clauses.Add("needs_moderation = 1");
        }

        if (clauses.Count > 0)
        {
            sql.Append(" WHERE ").Append(string.Join(" AND ", clauses));
        }

        // The order column is spliced into the text rather than bound, so it is checked character
        // by character. A name such as "note desc" fails on the space, and the query is returned
        // unordered rather than rejected.
        if (!string.IsNullOrEmpty(input.OrderByColumn) && IsSafeIdentifier(input.OrderByColumn))
        {
            sql.Append(" ORDER BY ").Append(input.OrderByColumn);
            if (input.Descending)
            {
                sql.Append(" DESC");
            }
        }

        // Parameters holds the pairs in the order they were added; the caller binds them by name.
        return new BrowseQuerySql(sql.ToString(), paramNames);
    }

    /// <summary>
    /// Batched entry read with the same column list as <see cref="SelectEntryById"/>.
    /// </summary>
    public string BuildSelectEntriesByIds(int count)
    {
        // The caller must bind exactly count ids as @p0..@p(count-1).
        return @"SELECT id, creator, created_utc, modifier, modified_utc, domain, subject,
       client_id, project_id, note, image_caption, image_ref,
       needs_moderation, pending_state, next_unique_id
FROM Entry WHERE id IN (" + BatchSql.IdListPlaceholders(count) + ")";
    }

    /// <summary>Batched read of the LangItem rows of the given entries.</summary>
    public string BuildSelectLangItemsByEntries(int count)
    {
        // entry_id comes first, so every later ordinal is one higher than in
        // SelectLangItemsByEntry; ordering by entry_id keeps each entry's items together.
        return "SELECT entry_id, id, lang, definition, unique_id FROM LangItem WHERE entry_id IN (" +
               BatchSql.IdListPlaceholders(count) + ") ORDER BY entry_id, id";
    }

    /// <summary>Batched read of the Term rows of the given LangItems (term order: id).</summary>
    public string BuildSelectTermsByLangItems(int count)
    {
        // langitem_id is put first, which shifts every ordinal by one compared with
        // SelectTermsByLangItem.
        return @"SELECT langitem_id, id, text, case_sense, partial_match, forbidden, example,
       grammar_gender, grammar_number, grammar_pos, prefix_bounds, unique_id
FROM Term WHERE langitem_id IN (" + BatchSql.IdListPlaceholders(count) +
               ") ORDER BY langitem_id, id";
    }

    /// <summary>
    /// Batched read of the term texts of the given entries in the secondary main language (@sec),
    /// ordered by entry, then by <c>text_normalized</c> ascending.
    /// </summary>
    public string BuildSelectTermTextsByEntriesAndMainLang(int count)
    {
        // Binds @sec in addition to the @p ids, and the main_lang filter limits the result to
        // terms of that main language.
        return "SELECT li.entry_id, t.text FROM Term t INNER JOIN LangItem li ON li.id = t.langitem_id WHERE li.main_lang = @sec AND li.entry_id IN (" +
               BatchSql.IdListPlaceholders(count) + ") ORDER BY li.entry_id, t.text_normalized";
    }


    /// <summary>
    /// Batched meta read: MetaValue rows of the given entries by the three scopes.
    /// Deterministic order: scope, then target, then MetaValue id.
    /// </summary>
    public string BuildSelectAllMetaValuesForEntries(int count)
    {
        // The same placeholder list is embedded three times, so the caller binds @p0..@p(count-1)
        // once and each IN list reuses them.
        string ph = BatchSql.IdListPlaceholders(count);
        return @"SELECT scope, target_id, name, kind, value_string, value_int, value_real, value_datetime, value_blob
FROM MetaValue
WHERE (scope=@entry AND target_id IN (" + ph + @"))
   OR (scope=@lang  AND target_id IN (SELECT id FROM LangItem WHERE entry_id IN (" + ph + @")))
   OR (scope=@term  AND target_id IN (SELECT t.id FROM Term t INNER JOIN LangItem li ON li.id=t.langitem_id WHERE li.entry_id IN (" + ph + @")))
ORDER BY scope, target_id, id";
    }

    private void AddVals(string column, ImmutableArray<string> values, string paramPrefix,
        List<string> clauses, List<(string Name, string Value)> paramNames)
    {
        if (values.IsDefaultOrEmpty)
        {
            return;
        }

        var placeholders = new List<string>(values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            string name = paramPrefix + i;
            placeholders.Add(name);
            paramNames.Add((name, values[i]));
        }

        clauses.Add(column + " IN (" + string.Join(",", placeholders) + ")");
    }

    /// <summary>
    /// Empty input passes because the loop never runs; the caller rules it out with IsNullOrEmpty
    /// first. Only ASCII letters, digits, '_' and '.' count, so non-ASCII letters are rejected as
    /// well.
    /// </summary>
    private static bool IsSafeIdentifier(string name)
    {
        foreach (char ch in name)
        {
            bool ok = ch == '_' || ch == '.' ||
                      (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9');
            if (!ok)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A single empty list shared by both prebuilt queries; nothing is ever added to it.
    /// </summary>
    private static readonly IReadOnlyList<(string Name, string Value)> s_emptyParams =
        System.Array.Empty<(string Name, string Value)>();

    /// <summary>
    /// Built once, so the unfiltered case returns the same value on every call without building new
    /// text.
    /// </summary>
    private static readonly BrowseQuerySql s_browseAllNoOrder =
        new BrowseQuerySql("SELECT id FROM Entry WHERE supersedes_id IS NULL", s_emptyParams);

    private static readonly BrowseQuerySql s_browseAllOrderById =
        new BrowseQuerySql("SELECT id FROM Entry WHERE supersedes_id IS NULL ORDER BY id", s_emptyParams);
}

/// <summary>
/// Browse query filter set. Each <c>ImmutableArray</c> holds the selected values;
/// an empty array means no filter on that field. Order column and direction are optional.
/// </summary>
internal readonly struct BrowseSqlInput
{
    /// <summary>
    /// requireNeedsModeration defaults to false, which keeps the shortcut in BuildBrowseSelectIds
    /// open. Arrays left default count as empty, because the builder tests IsDefaultOrEmpty.
    /// </summary>
    public BrowseSqlInput(ImmutableArray<string> domains, ImmutableArray<string> subjects,
        ImmutableArray<string> authors, ImmutableArray<string> clientIds, ImmutableArray<string> projectIds,
        string orderByColumn, bool descending, bool requireNeedsModeration = false)
    {
        this.Domains = domains;
        this.Subjects = subjects;
        this.Authors = authors;
        this.ClientIds = clientIds;
        this.ProjectIds = projectIds;
        this.OrderByColumn = orderByColumn;
        this.Descending = descending;
        this.RequireNeedsModeration = requireNeedsModeration;
    }

    public ImmutableArray<string> Domains
    {
        get;
    }

    public ImmutableArray<string> Subjects
    {
        get;
    }

    public ImmutableArray<string> Authors
    {
        get;
    }

    public ImmutableArray<string> ClientIds
    {
        get;
    }

    public ImmutableArray<string> ProjectIds
    {
        get;
    }

    public string OrderByColumn
    {
        get;
    }

    public bool Descending
    {
        get;
    }

    public bool RequireNeedsModeration
    {
        get;
    }
}

/// <summary>
/// Placeholder lists for batched reads (<c>WHERE id IN (@p0,@p1,...)</c>).
/// Only parameter names go into the SQL text; the values are bound as parameters.
/// </summary>
internal static class BatchSql
{
    /// <summary>"@p0,@p1,...,@p(count-1)" placeholder list.</summary>
    public static string IdListPlaceholders(int count)
    {
        // A zero or negative count gives an empty string; a count of 3 gives "@p0,@p1,@p2".
        if (count <= 0)
        {
            return string.Empty;
        }

        // The capacity assumes about five characters per placeholder; longer numbers simply make
        // the builder grow.
        var sb = new StringBuilder(count * 5);
        for (int i = 0; i < count; i++)
        {
            if (i > 0)
            {
                sb.Append(',');
            }

            sb.Append("@p").Append(i);
        }

        return sb.ToString();
    }
}

/// <summary>Built browse query: SQL text and parameter name/value pairs.</summary>
internal readonly struct BrowseQuerySql
{
    public BrowseQuerySql(string sql, IReadOnlyList<(string Name, string Value)> parameters)
    {
        this.Sql = sql;
        this.Parameters = parameters;
    }

    public string Sql
    {
        get;
    }

    public IReadOnlyList<(string Name, string Value)> Parameters
    {
        get;
    }
}
