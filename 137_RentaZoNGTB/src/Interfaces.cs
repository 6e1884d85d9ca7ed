using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB;

/// <summary>
/// Engine-level contract: a single term base file plus the services around it.
/// </summary>
public interface ITermBase : IDisposable
{
    /// <summary>
    /// The directory handed to the dialect, not the database file inside it; the file name differs
    /// by binding.
    /// </summary>
    string Path { get; }
    TermBaseInfo Info { get; }
    bool IsReadOnly { get; }
    /// <summary>
    /// Counts entries, not terms or language items, and may differ from NextEntryId because ids are
    /// never recycled.
    /// </summary>
    int EntryCount { get; }
    long SizeOnDisk { get; }
    /// <summary>
    /// Changes on every committed edit, so it suits cheap "has the file changed" checks.
    /// </summary>
    DateTime LastModifiedUtc { get; }

    // ---- Session lifecycle ----
    // ReadSession() / InteractiveEditSession() attribute their work to the file's Info.Creator. A
    // multi-user caller (e.g. RentaZo) supplies the acting user so per-user moderation works: their
    // own unapproved edits then shadow only their view. The no-user overloads use the creator.
    IReadSession ReadSession();
    /// <summary>
    /// The given user scopes the view: their own pending overlays replace the canonical entries
    /// they supersede, and other users' overlays stay hidden.
    /// </summary>
    IReadSession ReadSession(SessionUser user);
    IInteractiveEditSession InteractiveEditSession();
    /// <summary>
    /// Edits made here become overlays owned by this user until they are approved or reverted.
    /// </summary>
    IInteractiveEditSession InteractiveEditSession(SessionUser user);
    /// <summary>
    /// Appends straight to canonical content with no moderation overlay, so imported entries are
    /// visible to every reader at once.
    /// </summary>
    IBulkImportSession BulkImportSession();
    /// <summary>Reshape every entry of a huge file on disk (renumber lang items, rebuild word/fuzzy indexes).</summary>
    IBulkEditSession BulkEditSession();
    /// <summary>
    /// Backup, Restore and Truncate replace content wholesale; a Restore also resets the entry-id
    /// counter and stamps a new id-space epoch.
    /// </summary>
    IMaintenanceSession MaintenanceSession();

    /// <summary>Release the file locks the open store keeps, so the file on disk can be moved or copied.</summary>
    void ReleaseFileLocks();

    // ---- Engine settings stored in the Info table ----
    string GetSetting(string key);
    /// <summary>
    /// A null value clears the key. The reserved "__ngtb." keys are read by the engine itself, and
    /// NextEntryId must never move backwards.
    /// </summary>
    void SetSetting(string key, string? value);

    /// <summary>The id the next added entry gets.</summary>
    int NextEntryId { get; }

    // ---- Native MetaDefinition table ----
    IReadOnlyList<MetaDefinition> GetMetaDefinitions();
    /// <summary>
    /// Definitions are keyed by name and scope together, so the same name may be declared once per
    /// scope.
    /// </summary>
    void SaveMetaDefinitions(IReadOnlyList<MetaDefinition> definitions);

    // ---- Native Meta table (TB-global row) ----
    IReadOnlyList<MetaValue> GetGlobalMetas();
    /// <summary>
    /// Replaces the whole global set rather than merging it into the current one.
    /// </summary>
    void SetGlobalMetas(IReadOnlyList<MetaValue> metas);
}

/// <summary>
/// Reads return the reader's view: canonical entries, overlaid by the session user's own pending
/// edits.
/// </summary>
public interface IReadSession : IDisposable
{
    /// <summary>
    /// Null when the id is absent or deleted in this view.
    /// </summary>
    Entry? GetEntry(EntryId id);
    /// <summary>
    /// The result is aligned index-for-index with the ids, and each missing id leaves a null slot.
    /// </summary>
    IReadOnlyList<Entry?> GetEntries(IReadOnlyList<EntryId> ids);

    /// <summary>All non-deleted entries.</summary>
    IEnumerable<Entry> Browse(BrowseQuery query);

    /// <summary>Ids of the non-deleted entries matched by <paramref name="query"/>, in the same order <see cref="Browse"/> would return them, without materializing any of them.</summary>
    IReadOnlyList<EntryId> BrowseIds(BrowseQuery query);

    /// <summary>Every non-deleted term in the file, flattened into <see cref="TermSnapshot"/>s (entry metadata interleaved). This is the editor's "browse all terms" query: one DB round trip per page instead of one GetEntry per row, which is what makes 1000+ row listings on slow storage feel instant.</summary>
    IEnumerable<TermSnapshot> EnumerateTerms();

    /// <summary>How many non-deleted entries match <paramref name="query"/>, without materializing any of them.</summary>
    int Count(BrowseQuery query);

    /// <summary>
    /// Interactive lookup for a rentaZo-announced segment. Annotates each hit with the matching
    /// forbidden / end-of-sentence / no-bias flag and tags QTags on the matched portion. The
    /// caller passes <paramref name="targetLang"/> too; the session inspects the REVERSE index so
    /// it can prefer target-matched hits when rentaZo supplies one.
    /// </summary>
    IReadOnlyList<Hit> LookupSegment(
        Segment segment,
        string sourceLang,
        string? targetLang = null,
        LookupFilter? filter = null,
        int? maxHits = null,
        bool lazy = true);

    /// <summary>
    /// Manual lookup from rentaZo's Query Assist. Honours
    /// <paramref name="exactOnly"/>, returns records ranked by case-match veto +
    /// partial match degree + word-hit count.
    /// </summary>
    IReadOnlyList<Hit> LookupManual(
        string pattern,
        string lang,
        bool exactOnly = false,
        LookupFilter? filter = null,
        bool lazy = true,
        bool allowAsterisk = false);

    /// <summary>
    /// Extract every (entry, source term) pair where the source is in
    /// <paramref name="lang"/>. Used by HT-28 terminology screening, HT-42
    /// hit-marker enumeration, and the Extract Termlist stored procedure.
    /// </summary>
    IReadOnlyList<TermExtract> GetTermList(
        string lang,
        string? secondaryLang = null,
        string? prefixFilter = null);

    /// <summary>
    /// Max number of terms any entry has in each language. Drives the "may the
    /// termbase be stored in UTL" gate: languages whose max is exactly 1 can be
    /// exposed to CAT tools as a flat UTL while keeping the full file internally.
    /// </summary>
    IReadOnlyDictionary<string, int> GetMaxTermCounts();

    /// <summary>
    /// Every logged revision of an entry, oldest-first, resurrected into full Entry snapshots
    /// (supersedes LCP's GetEntryHistory, which returned one redacted line of text per revision).
    /// <see cref="ChangeRecord.SnapshotAfter"/> is null for Delete records (the head is gone).
    /// </summary>
    IReadOnlyList<ChangeRecord> GetEntryHistory(EntryId id);

    /// <summary>
    /// Id-only, snapshot-free equivalent of combining <see cref="GetEntryHistory"/>'s Add and
    /// Update records into one deduplicated, ascending list: the basis for server sync without
    /// materializing thousands of full snapshots per poll.
    /// </summary>
    IReadOnlyList<EntryId> EntryIdsModifiedSince(DateTime sinceUtc);

    /// <summary>
    /// The ids deleted strictly after <paramref name="sinceUtc"/>, derived from the Delete-action
    /// rows of the same insertion-ordered change log <see cref="EntryIdsModifiedSince"/> reads, so
    /// the two compose into one complete poll with neither older than the other's cursor.
    /// </summary>
    IReadOnlyList<EntryId> EntryIdsDeletedSince(DateTime sinceUtc);

    /// <summary>Resolve a binary satellite pointer back to its resource.</summary>
    SatelliteResource? GetSatellite(SatelliteRef reference);

    /// <summary>The entry's relationships to other entries (excluding the None filler rows), oldest first.</summary>
    ImmutableArray<Relationship> GetRelationships(EntryId id);
}

/// <summary>
/// Nothing is durable until Commit; Dispose without a commit cancels the uncommitted work.
/// </summary>
public interface IInteractiveEditSession : IDisposable
{
    /// <summary>
    /// The id comes from the monotonic counter and is never recycled, so it can be handed out at
    /// once as a stable identifier.
    /// </summary>
    EntryId AddEntry(Entry entry);
    void UpdateEntry(Entry entry);
    void DeleteEntry(EntryId id);
    /// <summary>
    /// Returns a pointer to store in the entry; the bytes live in the Satellite table.
    /// </summary>
    SatelliteRef StoreSatellite(byte[] bytes, string mimeType, string fileName);

    /// <summary>Add a cross-reference. Idempotent; a None relationship (either side zero) is a no-op.</summary>
    void AddRelationship(Relationship relationship);

    /// <summary>Delete a cross-reference; a relationship that is not present is a no-op.</summary>
    void DeleteRelationship(Relationship relationship);

    /// <summary>
    /// Approve <paramref name="id"/>'s pending change in this session's read scope: its edits go
    /// canonical and apply to every view.
    /// </summary>
    void ApproveEntry(EntryId id);

    /// <summary>
    /// Drop <paramref name="id"/>'s pending change in this session's read scope without
    /// committing anything.
    /// </summary>
    void RevertEntry(EntryId id);

    /// <summary>
    /// Makes every change since the last commit durable, then releases the session.
    /// </summary>
    void Commit();

    /// <summary>
    /// Cancel whatever this session has done since it last committed, without releasing it.
    /// Safe to call more than once, and a no-op if nothing has been done at all.
    /// </summary>
    void Rollback();
}

public interface IBulkImportSession : IDisposable
{
    /// <summary>Raw append, no pending overlay.</summary>
    EntryId AddEntry(Entry entry);
    /// <summary>
    /// The satellite is rolled back with the entries if the session is disposed before Commit.
    /// </summary>
    SatelliteRef StoreSatellite(byte[] bytes, string mimeType, string fileName);

    /// <summary>
    /// Finish the import by committing everything this session has added. A no-op if nothing was
    /// added. As on <see cref="ITermBase"/>'s other sessions, this also releases the session;
    /// <see cref="IDisposable.Dispose"/> on its own instead cancels anything not yet committed.
    /// </summary>
    void Commit();
}

/// <summary>
/// Operations here act on the whole file and are not scoped to any user's view.
/// </summary>
public interface IMaintenanceSession : IDisposable
{
    /// <summary>
    /// A plain true or false check; CheckHealth gives the three-way label instead.
    /// </summary>
    bool CheckIntegrity();
    /// <summary>The quiet-state health check the three-way file label is based on (see <see cref="TermBaseHealth"/>).</summary>
    TermBaseHealth CheckHealth();
    void Compact();
    void Backup(string targetDirectory);
    /// <summary>
    /// Overwrites the current content and resets the entry-id counter to zero, so jobs loaded
    /// earlier must check IdSpaceReplacedUtc before writing by a cached id.
    /// </summary>
    void Restore(string sourceDirectory);
    /// <summary>Delete every entry without destroying the file's preserved settings or id space.</summary>
    void Truncate();
    /// <summary>Full fuzzy-index rebuild.</summary>
    void RebuildFuzzyIndex();
    /// <summary>
    /// Retype any custom field whose <see cref="MetaDefinition.Kind"/> no longer matches how its
    /// values are actually stored, without mangling the values under the old declaration.
    /// </summary>
    void ConformMetas();
}

/// <summary>
/// Checkout baselines for offline sync: each entry as it stood at the last master handshake.
/// </summary>
internal interface IOfflineBaselineStore
{
    /// <summary>Replace the whole baseline set with <paramref name="baselines"/>.</summary>
    void RebuildCheckoutBaselines(IReadOnlyList<Entry> baselines);

    /// <summary>The baseline stored for <paramref name="id"/>, or null when there is none.</summary>
    Entry? GetCheckoutBaseline(EntryId id);
}
