using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.OfflineSync
{
    /// <summary>
    /// The offline-synchronization surface over a live ITermBase: the
    /// offline sync verbs (GetOfflineConstructData,
    /// ProcessOfflineConstructData, GetSynchroUploadData,
    /// SynchronizeMaster, ProcessSynchroDownloadData, plus query,
    /// clean-bit and pending-synchro helpers), each thin in-process code
    /// over the engine transactions and the transport codec.
    /// </summary>
    /// <remarks>
    /// The construct is the master side; the upload, merge and download
    /// run on the copy.
    /// </remarks>
    public sealed class OfflineSyncManager
    {
        private const string KeyOfflineMasterGuid = "OfflineMasterGuid";
        private const string KeyOfflineFirstNewEntryId = "OfflineFirstNewEntryId";
        private const string KeyOfflineCheckoutTime = "OfflineCheckoutTime";
        private const string KeyOfflineUsername = "OfflineUsername";
        private const string KeyOfflinePrivileges = "OfflinePrivileges";
        private const string KeyPendingSynchros = "PendingSynchros";
        private const string KeyIsOffline = "IsOffline";
        private const string KeyIdSpaceReplacedUtc = "__ngtb.IdSpaceReplacedUtc";

        private readonly ITermBase _tb;
        private readonly IOfflineSyncSerializer _serializer;
        private readonly IOfflineBaselineStore _baselines;

        /// <summary>
        /// Constructs a manager over a live term base, transported through
        /// <paramref name="serializer" /> (SerializerFactory.GetDefault()).
        /// The term base must retain checkout baselines.
        /// </summary>
        public OfflineSyncManager(ITermBase tb, IOfflineSyncSerializer serializer)
        {
            _tb = tb ?? throw new ArgumentNullException(nameof(tb));
            _serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
            // Baselines come from the same object as the term base, so the constructor refuses a
            // term base that cannot keep them.
            _baselines = tb as IOfflineBaselineStore
                ?? throw new ArgumentException(
                    "Offline sync requires a term base that retains checkout baselines.", nameof(tb));
        }

        private void RebuildCheckoutBaselines()
        {
            _baselines.RebuildCheckoutBaselines(LoadAllEntries());
        }

        /// <summary>GetOfflineConstructData: writes the meta record from the
        /// next id and the session, then all entries.</summary>
        public void GetOfflineConstructData(string fileName, string userName, int userRights)
        {
            var checkpoint = new OfflineCheckpoint(
                _tb.Info.Id.ToString(), _tb.NextEntryId,
                DateTime.UtcNow, userName ?? string.Empty, userRights);
            var entries = LoadAllEntries();
            _serializer.WriteConstructPackage(fileName,
                new ConstructPackage(checkpoint, entries));
        }

        /// <summary>ProcessOfflineConstructData: stores the checkpoint and
        /// the offline flag, then in one bulk session inserts each entry
        /// with its original id, raises the local id boundary to the
        /// master's, commits once, and rebuilds the baselines.</summary>
        public void ProcessOfflineConstructData(string fileName)
        {
            var pkg = _serializer.ReadConstructPackage(fileName);
            StoreCheckpoint(pkg.Checkpoint);
            _tb.SetSetting(KeyIsOffline, "true");
            // per entry with its original id, one atomic step sets the
            // copy's local id boundary (the master's NextEntryId), then
            // one commit
            using (var bulk = _tb.BulkEditSession())
            {
                // Logging is switched on inside the same session as the import, so it is committed
                // together with the entries.
                if (!_tb.Info.IsLogged)
                {
                    bulk.UpdateInfo(_tb.Info with { IsLogged = true });
                }
                foreach (var entry in pkg.Entries)
                {
                    if (!entry.Id.IsNone)
                    {
                        // Entries keep the master's ids, so uploaded ids identify the same entries
                        // on the master.
                        bulk.AddEntryAt(entry.Id, entry);
                    }
                    else
                    {
                        bulk.AddEntry(entry);
                    }
                }
                // Example: the master's NextEntryId is 500, so the copy's local additions start at
                // 500 or above, which GetSynchroUploadData reads as offline-born.
                AdoptMasterIdBoundary(bulk, pkg.Checkpoint);
                bulk.Commit();
            }
            // Baselines are taken after commit from what the copy stored; they serve as the
            // ancestors for the next upload.
            RebuildCheckoutBaselines();
        }

        /// <summary>GetSynchroUploadData: entry ids modified and deleted
        /// since the offline checkpoint within the id space the checkout
        /// baseline measured.</summary>
        /// <remarks>
        /// The baseline predates the offline session: the master allocated
        /// nothing above checkout.FirstNewEntryId, so a higher id was born
        /// offline and ships as New to the master's boundary.
        /// </remarks>
        public void GetSynchroUploadData(string fileName)
        {
            var checkoutTime = ReadOfflineCheckoutTime();
            var firstNew = ReadOfflineFirstNewEntryId();
            var deletedIds = new List<int>();
            var modifiedEntries = new List<Entry>();
            var newEntries = new List<Entry>();
            var modifiedAncestors = new List<Entry>();
            var deletedAncestors = new List<Entry>();
            using (var read = _tb.ReadSession())
            {
                foreach (var id in read.EntryIdsDeletedSince(checkoutTime))
                {
                    // Ids at or above firstNew were born offline and never existed on the master.
                    // Deleting one needs no upload, so it is dropped.
                    if (id.Value < firstNew)
                    {
                        deletedIds.Add((int)id.Value);
                        // Without a baseline, an empty entry carrying the id stands in as the
                        // ancestor, so the list stays parallel to deletedIds.
                        deletedAncestors.Add(_baselines.GetCheckoutBaseline(id)
                            ?? PlaceholderAncestor(id));
                    }
                }
                foreach (var id in read.EntryIdsModifiedSince(checkoutTime))
                {
                    var entry = read.GetEntry(id);
                    // An id that was modified and later deleted is absent here and is reported
                    // only through the deletion list.
                    if (entry == null)
                    {
                        continue;
                    }
                    if (entry.Id.Value >= firstNew)
                    {
                        newEntries.Add(entry);
                    }
                    else
                    {
                        modifiedEntries.Add(entry);
                        // Without a baseline the entry is its own ancestor, so the three-way merge
                        // sees no copy-side change.
                        modifiedAncestors.Add(_baselines.GetCheckoutBaseline(id) ?? entry);
                    }
                }
            }
            _serializer.WriteUploadPackage(fileName,
                new UploadPackage(deletedIds, modifiedEntries, newEntries, modifiedAncestors,
                    deletedAncestors, checkoutTime, ReadOfflineMasterGuid(), firstNew));
        }

        /// <summary>Refuses an upload whose id space is not this master's:
        /// a copy from another term base, one checked out above the
        /// master's next id, or one checked out before the master's entries
        /// were replaced.</summary>
        private void RejectUnmergeableUpload(UploadPackage upload)
        {
            // An empty or unparsable guid skips this check; the id-boundary and replacement checks
            // below still apply.
            if (!string.IsNullOrEmpty(upload.MasterGuid)
                && Guid.TryParse(upload.MasterGuid, out var uploadMaster)
                && uploadMaster != _tb.Info.Id)
            {
                throw new InvalidOperationException(
                    $"This offline copy was checked out from term base {uploadMaster}, not from this one "
                    + $"({_tb.Info.Id}); its entry ids do not identify entries here. Synchronize it "
                    + "with the master it came from.");
            }
            // Example: checked out at 500 while the master now allocates from 320. The master's id
            // counter went backwards, so its ids no longer match the copy's.
            if (upload.FirstNewEntryId > _tb.NextEntryId)
            {
                throw new InvalidOperationException(
                    $"This offline copy was checked out at entry id {upload.FirstNewEntryId}, which is "
                    + $"above the master's next id ({_tb.NextEntryId}); the master's entries have been "
                    + "replaced since checkout. Release the copy and check out a new one.");
            }
            // The replacement stamp is compared in UTC, and an unparsable stamp disables this
            // check.
            var replaced = _tb.GetSetting(KeyIdSpaceReplacedUtc) ?? string.Empty;
            if (replaced.Length > 0
                && DateTime.TryParse(replaced, CultureInfo.InvariantCulture,
                    DateTimeStyles.RoundtripKind, out var replacedAt)
                && upload.CheckoutServerTime < replacedAt.ToUniversalTime())
            {
                throw new InvalidOperationException(
                    "This offline copy was checked out before the master's entries were replaced "
                    + "(by a truncate or a restore), so its entry ids no longer identify the same "
                    + "entries. Release the copy and check out a new one.");
            }
        }

        private static void AdoptMasterIdBoundary(IBulkEditSession bulk, OfflineCheckpoint checkpoint)
        {
            bulk.EnsureNextEntryIdAtLeast(checkpoint.FirstNewEntryId);
        }

        private string ReadOfflineMasterGuid()
        {
            return _tb.GetSetting(KeyOfflineMasterGuid) ?? string.Empty;
        }

        private static Entry PlaceholderAncestor(EntryId id)
        {
            return Entry.Empty(string.Empty) with { Id = id };
        }

        /// <summary>SynchronizeMaster: the merge. Applies the upload, re-reads the
        /// full synchro set, removes the submitted deletions from it
        /// afterward (they went up this round; echoing one back would
        /// resurrect it), and writes one download package.</summary>
        /// <remarks>
        /// The upload's MasterGuid and FirstNewEntryId are validated before
        /// anything is applied: a copy checked out from elsewhere, or before
        /// this master's entries were replaced, names a different id space,
        /// and merging it would change unrelated entries.
        ///
        /// Each modified entry three-way merges against the copy's checkout
        /// baseline, kept locally under its checkout stamp (upload
        /// semantics). The echoed image is that merged entry, so the copy
        /// re-baselines onto exactly what the master stored.
        /// </remarks>
        public void SynchronizeMaster(string fileNameUploaded, string fileNameToDownload,
            Guid offlineGuid, string userName, int userRights)
        {
            var upload = _serializer.ReadUploadPackage(fileNameUploaded);
            RejectUnmergeableUpload(upload);
            var newEntryResults = new List<(int, int)>();
            var newEntryIds = new List<int>();
            // merge every modified entry once, up front: the ancestor is
            // the copy's baseline buffer and the ours is the master's
            // current entry, both gone once UpdateEntry stores the result
            var mergedModified = new Dictionary<long, Entry>();
            List<EntryId> synchroModified;
            List<EntryId> synchroDeleted;
            using (var read = _tb.ReadSession())
            {
                synchroModified = read.EntryIdsModifiedSince(upload.CheckoutServerTime).ToList();
                synchroDeleted = read.EntryIdsDeletedSince(upload.CheckoutServerTime).ToList();
                // ModifiedAncestors is read by the same index, so it must stay parallel to
                // ModifiedEntries in order and count.
                for (var i = 0; i < upload.ModifiedEntries.Count; i++)
                {
                    var theirs = upload.ModifiedEntries[i];
                    var ours = read.GetEntry(theirs.Id);
                    // An entry the master no longer holds has nothing to merge against, so the
                    // copy's version is taken whole.
                    mergedModified[theirs.Id.Value] = ours == null
                        ? theirs
                        : EntryThreeWayMerge.Merge(
                            upload.ModifiedAncestors[i], ours, theirs).Merged;
                }
            }
            var allDeletedId = new HashSet<long>();
            using (var bulk = _tb.BulkEditSession())
            {
                foreach (var deletedId in upload.DeletedIds)
                {
                    // This set collects every id the upload already settled. Ids listed here are
                    // neither echoed back as changes nor as deletions.
                    allDeletedId.Add(deletedId);
                    // A deletion of an entry the master already lacks is skipped rather than
                    // failing the whole round.
                    if (bulk.GetEntry(new EntryId(deletedId)) != null)
                    {
                        bulk.DeleteEntry(new EntryId(deletedId));
                    }
                }
                foreach (var modified in upload.ModifiedEntries)
                {
                    // Modified ids join the same set so the stored entry is not echoed twice. The
                    // merged image is appended once, further below.
                    allDeletedId.Add(modified.Id.Value);
                    var merged = mergedModified.TryGetValue(modified.Id.Value, out var m)
                        ? m : modified;
                    if (bulk.GetEntry(modified.Id) != null)
                    {
                        bulk.UpdateEntry(merged);
                        // The id survived on the master under the same number, so it is reported
                        // as kept.
                        newEntryIds.Add((int)modified.Id.Value);
                    }
                    else
                    {
                        // The master deleted this entry meanwhile, so the copy's edit revives it
                        // under a freshly allocated id. Only an actual change of number goes into
                        // the reindex list.
                        var llOldEntryId = (int)modified.Id.Value;
                        var newEntryId = bulk.AddEntry(merged with
                        {
                            Id = EntryId.None,
                        });
                        mergedModified[modified.Id.Value] = merged with { Id = newEntryId };
                        if (newEntryId.Value != llOldEntryId)
                        {
                            newEntryResults.Add((llOldEntryId, (int)newEntryId.Value));
                        }
                    }
                }
                foreach (var newEntry in upload.NewEntries)
                {
                    var llOldEntryId = (int)newEntry.Id.Value;
                    // Offline-born ids lie at or above the copy's FirstNewEntryId and may collide
                    // with master ids. Each one is re-allocated here and always reported as a
                    // move, even when the number happens to match.
                    var newEntryId = bulk.AddEntry(newEntry with
                    {
                        Id = EntryId.None,
                    });
                    newEntryResults.Add((llOldEntryId, (int)newEntryId.Value));
                }
                bulk.Commit();
            }

            var changed = new List<Entry>();
            using (var read = _tb.ReadSession())
            {
                foreach (var id in synchroModified)
                {
                    if (allDeletedId.Contains(id.Value))
                    {
                        continue;
                    }
                    var entry = read.GetEntry(id);
                    if (entry != null)
                    {
                        changed.Add(entry);
                    }
                }
            }
            // These are the merged images from before the write, which match what UpdateEntry or
            // AddEntry stored. A revived entry's image carries the new id it was stored under, so
            // it lands on the reindexed entry on the copy.
            foreach (var merged in mergedModified.Values)
            {
                changed.Add(merged);
            }
            var deleted = new List<int>();
            foreach (var id in synchroDeleted)
            {
                if (!allDeletedId.Contains(id.Value))
                {
                    deleted.Add((int)id.Value);
                }
            }

            // The fresh checkpoint becomes the copy's new baseline: its NextEntryId bounds the
            // copy's next offline ids, and its time scopes the next upload.
            var masterCheckpoint = new OfflineCheckpoint(_tb.Info.Id.ToString(),
                _tb.NextEntryId, DateTime.UtcNow, userName ?? string.Empty, userRights);
            _serializer.WriteDownloadPackage(fileNameToDownload,
                new DownloadPackage(masterCheckpoint,
                    newEntryResults.Count > 0 ? newEntryResults : null,
                    newEntryIds.Count > 0 ? newEntryIds : null,
                    changed.Count > 0 ? changed : null,
                    deleted.Count > 0 ? deleted : null));
            // The guid is recorded as pending only after the package is written; SynchroFinished
            // or ReleaseOfflineCopy clears it.
            StorePendingSynchro(offlineGuid);
        }

        /// <summary>ProcessSynchroDownloadData: applies the reindex (delete
        /// each source entry, then add it at its target with the new id in
        /// its image), then the changes by id presence, then the deletions,
        /// all in one bulk session, and returns a fresh transaction
        /// id.</summary>
        public int ProcessSynchroDownloadData(string fileName)
        {
            var download = _serializer.ReadDownloadPackage(fileName);
            using (var bulk = _tb.BulkEditSession())
            {
                // The reindex runs first so the changed images, which carry the master's ids, land
                // on the final numbers instead of on entries about to move.
                if (download.Reindexed != null)
                {
                    ApplyReindex(bulk, download.Reindexed);
                }
                if (download.Changed != null)
                {
                    foreach (var entry in download.Changed)
                    {
                        if (bulk.GetEntry(entry.Id) != null)
                        {
                            bulk.UpdateEntry(entry);
                        }
                        else
                        {
                            // An entry the copy lacks is created under the master's id, which
                            // keeps both sides numbered alike.
                            bulk.AddEntryAt(entry.Id, entry);
                        }
                    }
                }
                if (download.Deleted != null)
                {
                    foreach (var rawId in download.Deleted)
                    {
                        bulk.DeleteEntry(new EntryId(rawId));
                    }
                }
                // Raising the boundary before commit keeps the copy's next offline ids above every
                // id the master has allocated.
                AdoptMasterIdBoundary(bulk, download.Checkpoint);
                bulk.Commit();
            }
            // The checkpoint and baselines are replaced only after the commit, so a failed apply
            // leaves the old checkpoint in place.
            StoreCheckpoint(download.Checkpoint);
            RebuildCheckoutBaselines();
            // The low 31 bits of the tick count always give a non-negative int.
            return unchecked((int)(DateTime.UtcNow.Ticks & 0x7fffffff));
        }

        /// <summary>Applies a download package's reindex: follows each
        /// chain of moves, lifting an entry that a move displaces and
        /// carrying it on to its own target, so no entry is transiently
        /// duplicated.</summary>
        private static void ApplyReindex(IBulkEditSession bulk, IReadOnlyList<(int, int)> reindexed)
        {
            // Pass one maps each moved id to its target; a later pair for the same old id
            // overwrites an earlier one. An id that is still a key here has not been moved yet, so
            // the pass below uses the map both as the plan and as the record of pending moves.
            var targetOf = new Dictionary<int, int>(reindexed.Count);
            foreach (var (oldId, newId) in reindexed)
            {
                targetOf[oldId] = newId;
            }
            foreach (var (oldId, _) in reindexed)
            {
                // Already carried to its target as the displaced entry of an earlier chain, so it
                // must not move twice.
                if (!targetOf.ContainsKey(oldId))
                {
                    continue;
                }
                // A source the copy does not hold has nothing to move; dropping its key keeps a
                // later chain from treating its target as occupied by a pending move.
                var entry = bulk.GetEntry(new EntryId(oldId));
                if (entry == null)
                {
                    targetOf.Remove(oldId);
                    continue;
                }
                // The source is removed before its target is filled. In a chain such as 5→7, 7→9
                // this frees id 5 and lets id 7 be lifted before it is overwritten.
                bulk.DeleteEntry(new EntryId(oldId));
                var currentId = oldId;
                while (true)
                {
                    var targetId = targetOf[currentId];
                    Entry displaced = null;
                    // Only a target that is itself waiting to move is lifted. A target outside the
                    // map is overwritten by AddEntryAt as it stands. A self-move (5→5) displaces
                    // nothing.
                    if (targetId != currentId && targetOf.ContainsKey(targetId))
                    {
                        displaced = bulk.GetEntry(new EntryId(targetId));
                        if (displaced != null)
                        {
                            bulk.DeleteEntry(new EntryId(targetId));
                        }
                        else
                        {
                            targetOf.Remove(targetId);
                        }
                    }
                    // The image's own Id is rewritten too, so the stored entry and its key agree.
                    bulk.AddEntryAt(new EntryId(targetId), entry with
                    {
                        Id = new EntryId(targetId),
                    });
                    targetOf.Remove(currentId);
                    if (displaced == null)
                    {
                        break;
                    }
                    // The lifted entry continues the chain from its old id. In 5→7, 7→9, entry 7
                    // goes on to 9, and the loop ends at a target nobody else was moving.
                    entry = displaced;
                    currentId = targetId;
                }
            }
        }

        /// <summary>SynchroFinished: clears the pending-synchro registry
        /// entry for the guid.</summary>
        public void SynchroFinished(Guid offlineGuid, int transactionId)
        {
            RemovePendingSynchro(offlineGuid);
        }

        /// <summary>ReleaseOfflineCopy: clears the pending-synchro entry.</summary>
        public void ReleaseOfflineCopy(Guid offlineGuid)
        {
            RemovePendingSynchro(offlineGuid);
        }

        /// <summary>True when the offline copy has local entry edits since
        /// checkout (the clean bit recheck needs).</summary>
        public bool IsOfflineCopyDirty()
        {
            var checkoutTime = ReadOfflineCheckoutTime();
            using (var read = _tb.ReadSession())
            {
                return read.EntryIdsModifiedSince(checkoutTime).Count > 0
                    || read.EntryIdsDeletedSince(checkoutTime).Count > 0;
            }
        }

        private List<Entry> LoadAllEntries()
        {
            var entries = new List<Entry>();
            using (var read = _tb.ReadSession())
            {
                foreach (var entry in read.Browse(BrowseQuery.All(string.Empty)))
                {
                    entries.Add(entry);
                }
                return entries;
            }
        }

        private void StoreCheckpoint(OfflineCheckpoint cp)
        {
            _tb.SetSetting(KeyOfflineMasterGuid, cp.MasterGuid);
            _tb.SetSetting(KeyOfflineFirstNewEntryId,
                cp.FirstNewEntryId.ToString(CultureInfo.InvariantCulture));
            _tb.SetSetting(KeyOfflineCheckoutTime,
                cp.CheckoutServerTime.ToString("O", CultureInfo.InvariantCulture));
            _tb.SetSetting(KeyOfflineUsername, cp.Username);
            _tb.SetSetting(KeyOfflinePrivileges,
                cp.Privileges.ToString(CultureInfo.InvariantCulture));
        }

        private DateTime ReadOfflineCheckoutTime()
        {
            var ok = DateTime.TryParse(_tb.GetSetting(KeyOfflineCheckoutTime) ?? string.Empty,
                CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var when);
            // A missing or unparsable time yields MinValue, so every recorded edit and deletion
            // counts as made since checkout.
            return ok ? when.ToUniversalTime() : DateTime.MinValue;
        }

        private int ReadOfflineFirstNewEntryId()
        {
            // A missing value yields 0, so every modified entry ships as new and no deletion is
            // uploaded.
            var ok = int.TryParse(_tb.GetSetting(KeyOfflineFirstNewEntryId) ?? "0",
                NumberStyles.Integer, CultureInfo.InvariantCulture, out var value);
            return ok ? value : 0;
        }

        private void StorePendingSynchro(Guid offlineGuid)
        {
            var list = _tb.GetSetting(KeyPendingSynchros) ?? string.Empty;
            var guidStr = offlineGuid.ToString();
            if (list.Length == 0)
            {
                _tb.SetSetting(KeyPendingSynchros, guidStr);
                return;
            }
            // A guid already in the list is not appended again.
            if (!list.Contains(guidStr))
            {
                _tb.SetSetting(KeyPendingSynchros, list + "," + guidStr);
            }
        }

        private void RemovePendingSynchro(Guid offlineGuid)
        {
            var list = _tb.GetSetting(KeyPendingSynchros) ?? string.Empty;
            if (list.Length == 0)
            {
                return;
            }
            var guidStr = offlineGuid.ToString();
            // Removal ignores case and surrounding spaces; an emptied list is stored as an empty
            // string.
            var parts = list.Split(',').Select(s => s.Trim())
                .Where(s => !string.Equals(s, guidStr, StringComparison.OrdinalIgnoreCase))
                .ToList();
            _tb.SetSetting(KeyPendingSynchros,
                parts.Count == 0 ? string.Empty : string.Join(",", parts));
        }
    }
}
