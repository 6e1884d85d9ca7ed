/*
 * Runs one transactional editing session over a term base. Each public mutation checks that the
 * session is still live, then opens or reuses the shared transaction on the borrowed connection
 * and writes through the entry, relationship and change-log stores. On a moderated base, updates
 * and deletes by a non-moderator user are staged as pending rows owned by that user. Moderators, a
 * null user and unmoderated bases write canonical entries directly, and approve and revert fold in
 * or discard the pending rows. Mutations record which languages they touched, so Commit can
 * invalidate the index cache per language or in full. Dispose rolls back uncommitted work, hands
 * the connection back and releases the lock.
 */
using System.Data.Common;
using RentaZo.NGTB.Indexing;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB.Sessions;

internal sealed class InteractiveEditSession : IInteractiveEditSession
{
    private readonly EntryStore _entries;
    private readonly ChangeLogStore _changeLog;
    private readonly RelationshipStore _relationships;
    private readonly IndexCacheManager _indexCache;
    private readonly DbConnection _conn;
    /// <summary>
    /// Hands the connection back to its owner in Dispose; the session never closes _conn itself.
    /// </summary>
    private readonly Action<DbConnection> _returnConn;
    /// <summary>
    /// Released in Dispose, after the connection has been returned.
    /// </summary>
    private readonly IDisposable _lock;
    /// <summary>
    /// Gates every change-log write: add, update diff and delete history.
    /// </summary>
    private readonly bool _isLogged;
    /// <summary>
    /// Called per operation, so the moderation and qterm flags are read fresh each time rather than
    /// fixed at construction.
    /// </summary>
    private readonly Func<TermBaseInfo> _infoProvider;
    /// <summary>
    /// Null means no user identity: updates and deletes write canonical rows directly, and
    /// RequireModeratorOrSystem lets approve and revert through.
    /// </summary>
    private readonly SessionUser? _user;
    /// <summary>
    /// May be null; it is passed unchanged to MetaConformer and EntryDiff.
    /// </summary>
    private readonly IReadOnlyList<MetaDefinition>? _metaDefs;

    /// <summary>
    /// Null between a Commit or Rollback and the next EnsureTx.
    /// </summary>
    private DbTransaction? _tx;
    private bool _disposed;
    /// <summary>
    /// Once set, EnsureTx throws on any further mutation; Rollback never sets it.
    /// </summary>
    private bool _committed;

    // Set by every mutation that can change indexed content; the cache is invalidated on Commit
    // only when this is set.
    private bool _termsDirty;

    // Set by approve and revert; forces a full cache invalidate on Commit instead of the
    // language-scoped one below.
    private bool _fullInvalidate;

    // Precise set of language codes whose indexed content (or concept shape) is changed by a
    // committed mutation; the cache invalidates only these on Commit. Ordinal-Ignore-Case.
    private readonly HashSet<string> _touchedLangs = new(StringComparer.OrdinalIgnoreCase);

    public InteractiveEditSession(
        EntryStore entries,
        ChangeLogStore changeLog,
        RelationshipStore relationships,
        IndexCacheManager indexCache,
        DbConnection conn,
        Action<DbConnection> returnConn,
        IDisposable lockRelease,
        bool isLogged,
        Func<TermBaseInfo> infoProvider,
        SessionUser? user,
        IReadOnlyList<MetaDefinition>? metaDefs = null)
    {
        _entries = entries;
        _changeLog = changeLog;
        _relationships = relationships;
        _indexCache = indexCache;
        _conn = conn;
        _returnConn = returnConn;
        _lock = lockRelease;
        _isLogged = isLogged;
        _infoProvider = infoProvider;
        _user = user;
        _metaDefs = metaDefs;
        // The transaction opens here, so every mutation in the session's life shares it until
        // Commit, Rollback or Dispose; Rollback clears it without setting _committed, so the next
        // mutation opens a fresh one.
        _tx = conn.BeginTransaction();
    }

    /// <summary>
    /// Records the languages the entry will have after the write. UpdateEntry pairs it with
    /// MarkPriorLangsTouched so that removed and added languages are both invalidated: stored en,de
    /// updated to en,fr touches en, de and fr. An empty language list still marks the session
    /// dirty.
    /// </summary>
    private void MarkEntryLangsTouched(Entry entry)
    {
        _termsDirty = true;
        // A default array cannot be enumerated, so both default and empty lists stop here.
        if (entry.Languages.IsDefaultOrEmpty) return;
        foreach (var li in entry.Languages)
            if (!string.IsNullOrEmpty(li.Lang))
                _touchedLangs.Add(li.Lang);
    }

    /// <summary>
    /// Queries the stored languages on the session connection, so it has to run before the write;
    /// run afterwards, it would only see the new languages.
    /// </summary>
    private void MarkPriorLangsTouched(EntryId id)
    {
        _termsDirty = true;
        // Mark the CURRENT stored languages (before this mutation).
        foreach (var priorLang in _entries.GetEntryMainLangs(_conn, id))
            if (!string.IsNullOrEmpty(priorLang)) _touchedLangs.Add(priorLang);
    }

    /// <summary>
    /// Conforms metas, applies add-time moderation and assigns unique ids. Moderation decides the
    /// storage: a NewBorn result goes into a pending row, anything else into a canonical insert.
    /// </summary>
    public EntryId AddEntry(Entry entry)
    {
        ThrowIfDisposed();
        EnsureTx();
        var conformed = MetaConformer.Conform(entry, _metaDefs);
        var withMod = ModerationPolicy.ApplyAddModeration(conformed, _infoProvider(), _user);
        // The counter starts at 0 because a new entry has no stored unique-id counter yet.
        var withIds = UniqueIdAssigner.Assign(withMod, priorNextUniqueId: 0);
        MarkEntryLangsTouched(withIds);
        var id = withIds.PendingState == PendingState.NewBorn
            ? _entries.InsertPendingEntry(_conn, withIds, withIds.Modifier, null, null)
            : _entries.InsertEntry(_conn, withIds);

        if (_isLogged)
        {
            // The log uses the id returned by the insert, because withIds still carries the id the
            // caller passed in.
            LogAddEntry(withIds with { Id = id });
        }
        return id;
    }

    /// <summary>
    /// Does not mark the terms dirty, so committing after storing only satellites leaves the index
    /// cache alone.
    /// </summary>
    public SatelliteRef StoreSatellite(byte[] bytes, string mimeType, string fileName)
    {
        ThrowIfDisposed();
        EnsureTx();
        return _entries.StoreSatellite(_conn, bytes, mimeType, fileName);
    }

    public void UpdateEntry(Entry entry)
    {
        ThrowIfDisposed();
        EnsureTx();
        var conformed = MetaConformer.Conform(entry, _metaDefs);
        // Prior and new languages are both marked before any branch, so staged pending edits
        // invalidate the cache on commit as well.
        MarkPriorLangsTouched(conformed.Id);
        MarkEntryLangsTouched(conformed);
        var info = _infoProvider();
        // The staging branch applies only when the base is moderated, a user is present and that
        // user is not a moderator.
        if (info.IsModerated && _user != null && !_user.IsModerator)
        {
            // Non-moderator on a moderated base: stage (or mark-to-delete) into pending slot.
            var ownerName = _user.Name ?? string.Empty;
            var pendingInfo = _entries.GetPendingInfo(_conn, conformed.Id);
            if (pendingInfo.State == PendingState.NewBorn)
            {
                // This canonical IS a first-touch pending row (RefCanonId is null). Refuse if the
                // caller is not the owner; do NOT hide foreign pending rows behind a fresh staged id.
                if (!string.Equals(pendingInfo.Owner ?? string.Empty, ownerName,
                        StringComparison.OrdinalIgnoreCase))
                    throw new EntryAccessDeniedException(
                        "Entry is pending and not visible to this user.");

                var newBornUpdate = conformed with
                {
                    Modifier = ownerName,
                    NeedsModeration = true,
                    PendingState = PendingState.NewBorn
                };
                // Reads the stored counter for this id, so newly assigned child ids continue from
                // it instead of restarting.
                var assignedNewBorn = UniqueIdAssigner.Assign(newBornUpdate, _entries.GetNextUniqueId(_conn, conformed.Id));
                _entries.UpdateEntry(_conn, assignedNewBorn);
                return;
            }

            // Look for an existing pending row reaching this canonical for this owner.
            var canonicalValueForOverlay = conformed.Id.Value;
            // Looks for this owner's pending row over the canonical. If one exists, the edit
            // replaces that row's content under its pending id; otherwise a new Modified row is
            // inserted that supersedes the canonical.
            var overlayRow = _entries.FindPendingForCanonicalByOwner(_conn, canonicalValueForOverlay, ownerName);

            var stagedEntry = conformed with
            {
                Modifier = ownerName,
                NeedsModeration = true,
                PendingState = PendingState.Modified
            };

            if (overlayRow is not null)
            {
                // The id and the unique-id counter both come from the pending row, not from the
                // canonical.
                var endEntry = UniqueIdAssigner.Assign(
                    stagedEntry with { Id = overlayRow.Value.PendingId },
                    _entries.GetNextUniqueId(_conn, overlayRow.Value.PendingId));
                _entries.UpdateEntry(_conn, endEntry);
                return;
            }

            {
                var assignedModify = UniqueIdAssigner.Assign(stagedEntry, _entries.GetNextUniqueId(_conn, conformed.Id));
                // The canonical id travels as supersedesId, which is how later lookups find this
                // overlay by canonical and owner.
                _entries.InsertPendingEntry(_conn, assignedModify, ownerName, supersedesId: canonicalValueForOverlay);
            }
            return;
        }

        // Unmoderated or moderator: write through directly.
        // Capture prior state first when logging is on.
        Entry? prior = _isLogged ? _entries.GetEntry(_conn, conformed.Id) : null;
        // On this path the canonical row is overwritten in place, with no pending row involved.
        var stagedDirect = UniqueIdAssigner.Assign(conformed, _entries.GetNextUniqueId(_conn, conformed.Id));
        _entries.UpdateEntry(_conn, stagedDirect);
        // Does nothing when logging is off or when no prior entry was found.
        LogUpdateDiff(prior, stagedDirect);
    }

    /// <summary>
    /// Diffs the prior entry against the written one, and appends every resulting record with one
    /// shared timestamp and the written entry's modifier.
    /// </summary>
    private void LogUpdateDiff(Entry? prior, Entry staged)
    {
        if (!_isLogged || prior is null) return;
        var modifier = staged.Modifier ?? string.Empty;
        var now = DateTime.UtcNow;
        var records = EntryDiff.Diff(prior, staged, modifier, now, _metaDefs);
        foreach (var rec in records)
            _changeLog.Append(_conn, rec);
    }

    /// <summary>
    /// Has three outcomes: a hard delete with all overlays, a refusal for first-touch pending rows,
    /// or a staged Deleted overlay for a non-moderator.
    /// </summary>
    public void DeleteEntry(EntryId id)
    {
        ThrowIfDisposed();
        EnsureTx();
        MarkPriorLangsTouched(id);
        var info = _infoProvider();
        if (_user == null || !info.IsModerated)
        {
            // Non-moderated path: hard delete leaves any pending overlays orphaned. Remove them
            // in the same transaction so the canonical entry and all its overlays disappear atomically.
            HardDeleteWithPending(id);
            return;
        }

        // The tuple holds the pending owner, the superseded canonical id and the pending state for
        // this id.
        var (pendingModifier, refId, pendingState) = _entries.GetPendingInfo(_conn, id);
        // Only a first-touch row is refused: it has an owner, supersedes nothing and is NewBorn.
        if (pendingModifier != null && refId == null && pendingState == PendingState.NewBorn)
        {
            // Pending NewBorn entries must go through approve/revert, not delete.
            throw new EntryAccessDeniedException(
                "Entry is pending moderation and cannot be deleted directly; resolve it via approve/revert.");
        }

        if (_user.IsModerator)
        {
            // Moderator bypass: any pending overlays would otherwise be stranded against a deleted
            // canonical; clear them in the same transaction so the bypass is truly atomic.
            HardDeleteWithPending(id);
            return;
        }

        // Non-moderator: stage a Deleted pending entry for this user (overlaid onto canonical).
        var ownerName = _user.Name ?? string.Empty;
        var canonical = _entries.GetEntry(_conn, id);
        // If the canonical is missing, nothing is staged and the call returns without error.
        if (canonical is null) return;

        var existing = _entries.FindPendingForCanonicalByOwner(_conn, id.Value, ownerName);
        if (existing is not null)
        {
            // This owner's existing overlay is flipped to Deleted and keeps its content, so a
            // later approve sees a deletion and removes the canonical.
            _entries.SetModeration(_conn, existing.Value.PendingId, needsModeration: true, pendingState: PendingState.Deleted);
            return;
        }

        // The staged row copies the canonical's current content and carries only the moderation
        // markers.
        var toDelete = canonical with
        {
            Modifier = ownerName,
            NeedsModeration = true,
            PendingState = PendingState.Deleted
        };
        _entries.InsertPendingEntry(_conn, toDelete, ownerName, supersedesId: id.Value);
    }

    /// <summary>
    /// Deletes the overlays before the canonical, all inside the session transaction. History is
    /// built from the snapshot taken before any delete.
    /// </summary>
    private void HardDeleteWithPending(EntryId id)
    {
        // Capture prior state BEFORE delete when history logging is on.
        var prior = _isLogged ? _entries.GetEntry(_conn, id) : null;
        foreach (var pending in _entries.LoadPendingForCanonical(_conn, id.Value))
            _entries.DeleteEntry(_conn, pending.PendingId);
        _entries.DeleteEntry(_conn, id);
        // A null user is logged with an empty modifier.
        EmitDeleteHistory(prior, _user?.Name ?? string.Empty);
    }

    /// <summary>
    /// Skips history when logging is off, when no prior entry was captured, or in qterm mode.
    /// </summary>
    private void EmitDeleteHistory(Entry? deleted, string modifier)
    {
        if (!_isLogged || deleted is null) return;
        var info = _infoProvider();
        if (info.IsQTerm) return; // qterm mode: do not emit history
        var now = DateTime.UtcNow;
        var records = EntryDiff.DiffDelete(deleted, modifier, now, _metaDefs);
        foreach (var rec in records)
            _changeLog.Append(_conn, rec);
    }

    /// <summary>
    /// The qterm check runs before EnsureTx. Relationship changes never set _termsDirty, so they
    /// leave the index cache untouched on commit.
    /// </summary>
    public void AddRelationship(Relationship relationship)
    {
        ThrowIfDisposed();
        RelationshipStore.EnsureQTerm(_infoProvider().IsQTerm);
        EnsureTx();
        _relationships.Add(_conn, relationship);
    }

    public void DeleteRelationship(Relationship relationship)
    {
        ThrowIfDisposed();
        RelationshipStore.EnsureQTerm(_infoProvider().IsQTerm);
        EnsureTx();
        _relationships.Delete(_conn, relationship);
    }

    /// <summary>
    /// A first-touch NewBorn row is handled by ClearPending on its own id, with no overlays to
    /// merge. Otherwise a Deleted overlay from any owner removes the entry entirely, and if none
    /// exists, every overlay is merged into the canonical and then dropped. The dirty and
    /// full-invalidate flags are set even when there is nothing to approve.
    /// </summary>
    public void ApproveEntry(EntryId id)
    {
        ThrowIfDisposed();
        EnsureTx();
        RequireModeratorOrSystem("approve");
        _termsDirty = true;
        // Approve always forces a full invalidate on commit.
        _fullInvalidate = true;
        var pendingInfo = _entries.GetPendingInfo(_conn, id);
        if (pendingInfo.Owner != null && pendingInfo.SupersedesId == null
            && pendingInfo.State == PendingState.NewBorn)
        {
            _entries.ClearPending(_conn, id);
            return;
        }

        var pendingRows = _entries.LoadPendingForCanonical(_conn, id.Value);
        if (pendingRows.Count == 0) return;

        var hasDeletion = false;
        // One Deleted row is enough; deletion outranks every modification overlay.
        foreach (var row in pendingRows)
        {
            if (row.State == PendingState.Deleted)
            {
                hasDeletion = true;
                break;
            }
        }

        if (hasDeletion)
        {
            var prior = _isLogged ? _entries.GetEntry(_conn, id) : null;
            foreach (var row in pendingRows)
                _entries.DeleteEntry(_conn, row.PendingId);
            _entries.DeleteEntry(_conn, id);
            EmitDeleteHistory(prior, _user?.Name ?? string.Empty);
            return;
        }

        // If the canonical is missing, no merge happens, but the overlays below are still deleted.
        var committed = _entries.GetEntry(_conn, id);
        // Snapshot prior canonical state BEFORE applying overlays so EntryDiff sees the real change.
        if (committed is not null)
        {
            // The merged result is forced back to the canonical id with its moderation markers
            // cleared, so the stored row becomes a plain canonical.
            var resolved = ModeratorView.Resolve(_entries, _conn, id, committed, pendingRows) with
            {
                Id = id,
                NeedsModeration = false,
                PendingState = PendingState.None
            };
            _entries.UpdateEntry(_conn, resolved);
            LogUpdateDiff(committed, resolved);
        }

        // Overlays applied (or there were none); drop them now that the canonical reflects them.
        foreach (var row in pendingRows)
            _entries.DeleteEntry(_conn, row.PendingId);
    }

    /// <summary>
    /// A first-touch NewBorn row is deleted outright. Otherwise every overlay on the canonical is
    /// deleted and the canonical is left as it was. No history is written on either path.
    /// </summary>
    public void RevertEntry(EntryId id)
    {
        ThrowIfDisposed();
        EnsureTx();
        RequireModeratorOrSystem("revert");
        _termsDirty = true;
        // Revert always forces a full invalidate on commit.
        _fullInvalidate = true;
        var pendingInfo = _entries.GetPendingInfo(_conn, id);
        if (pendingInfo.Owner != null && pendingInfo.SupersedesId == null
            && pendingInfo.State == PendingState.NewBorn)
        {
            _entries.DeleteEntry(_conn, id);
            return;
        }
        var pendingRows = _entries.LoadPendingForCanonical(_conn, id.Value);
        foreach (var row in pendingRows)
            _entries.DeleteEntry(_conn, row.PendingId);
    }

    /// <summary>
    /// The cache is invalidated only after the database commit succeeds; a null language set means
    /// invalidate everything. With no open transaction, as after Rollback, Commit returns without
    /// setting _committed and the session stays usable.
    /// </summary>
    public void Commit()
    {
        ThrowIfDisposed();
        if (_tx == null) return;
        _tx.Commit();
        _tx.Dispose();
        _tx = null;
        _committed = true;
        if (_termsDirty)
            _indexCache.Invalidate(_fullInvalidate ? null : _touchedLangs);
    }

    /// <summary>
    /// Leaves _termsDirty and _touchedLangs as they are, so a later Commit still invalidates the
    /// languages touched before the rollback.
    /// </summary>
    public void Rollback()
    {
        ThrowIfDisposed();
        if (_tx == null) return;
        _tx.Rollback();
        _tx.Dispose();
        _tx = null;
    }

    /// <summary>
    /// Rollback errors are swallowed so that the connection is still returned and the lock still
    /// released, in that order. A second call does nothing.
    /// </summary>
    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;
        if (_tx != null)
        {
            try { _tx.Rollback(); } catch { /* best effort */ }
            _tx.Dispose();
            _tx = null;
        }
        _returnConn(_conn);
        _lock.Dispose();
    }

    private void ThrowIfDisposed()
    {
        if (_disposed) throw new ObjectDisposedException(nameof(InteractiveEditSession));
    }

    private void EnsureTx()
    {
        if (_committed)
            throw new InvalidOperationException("Cannot mutate after Commit; open a new InteractiveEditSession.");
        // Reopens a transaction lazily after a Rollback; the constructor opened the first one.
        _tx ??= _conn.BeginTransaction();
    }

    private void RequireModeratorOrSystem(string action)
    {
        // A null user counts as the system and passes the check.
        if (_user == null) return;
        if (!_user.IsModerator)
            throw new EntryAccessDeniedException($"Only moderators can {action} pending entries.");
    }

    /// <summary>
    /// Appends one entry record, then for each language a language record followed by its terms and
    /// language metas, then the entry-level metas. An entry with one language, two terms and one
    /// entry meta yields 1+1+2+1 = 5 records. All records share one timestamp, which falls back to
    /// now when LastModifiedUtc is unset.
    /// </summary>
    private void LogAddEntry(Entry entry)
    {
        var timestamp = entry.LastModifiedUtc == DateTime.MinValue ? DateTime.UtcNow : entry.LastModifiedUtc;
        var modifier = entry.Modifier ?? string.Empty;
        _changeLog.Append(_conn, new ChangeRecord(
            Sequence: 0,
            EntryId: entry.Id,
            ModifTimeUtc: timestamp,
            Modifier: modifier,
            Action: ChangeAction.Add,
            Target: new ChangeTarget.Entry()));

        if (!entry.Languages.IsDefaultOrEmpty)
        {
            foreach (var lang in entry.Languages)
            {
                _changeLog.Append(_conn, new ChangeRecord(
                    Sequence: 0,
                    EntryId: entry.Id,
                    ModifTimeUtc: timestamp,
                    Modifier: modifier,
                    Action: ChangeAction.Add,
                    Target: new ChangeTarget.Language(lang.Lang)));

                if (!lang.Terms.IsDefaultOrEmpty)
                {
                    foreach (var t in lang.Terms)
                    {
                        _changeLog.Append(_conn, new ChangeRecord(
                            Sequence: 0,
                            EntryId: entry.Id,
                            ModifTimeUtc: timestamp,
                            Modifier: modifier,
                            Action: ChangeAction.Add,
                            Target: new ChangeTarget.Term(lang.Lang, t.Id, OldText: null, NewText: t.Text)));
                    }
                }

                if (!lang.CustomMetas.IsDefaultOrEmpty)
                {
                    foreach (var cm in lang.CustomMetas)
                    {
                        _changeLog.Append(_conn, new ChangeRecord(
                            Sequence: 0,
                            EntryId: entry.Id,
                            ModifTimeUtc: timestamp,
                            Modifier: modifier,
                            Action: ChangeAction.Add,
                            Target: new ChangeTarget.LanguageMeta(lang.Lang, cm.Name, OldValue: null, NewValue: cm)));
                    }
                }
            }
        }

        if (!entry.CustomMetas.IsDefaultOrEmpty)
        {
            foreach (var cm in entry.CustomMetas)
            {
                _changeLog.Append(_conn, new ChangeRecord(
                    Sequence: 0,
                    EntryId: entry.Id,
                    ModifTimeUtc: timestamp,
                    Modifier: modifier,
                    Action: ChangeAction.Add,
                    Target: new ChangeTarget.EntryMeta(cm.Name, OldValue: null, NewValue: cm)));
            }
        }
    }
}
