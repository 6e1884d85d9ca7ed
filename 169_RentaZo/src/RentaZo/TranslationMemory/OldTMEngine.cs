/*
 * Adapts the ITMEngine operations to the translation memories exposed by RentaZo.TMEngineWrapper,
 * and also keeps a separate set of in-memory temporary TMs keyed by Guid. Persistent TMs are
 * handled in two ways: static wrapper calls that take a directory path, and per-call query,
 * modification or build sessions that are always disposed in finally blocks. Whenever an entry is
 * added, read or updated, its preceding and following segments are cleared unless one of two
 * document-context licence features is active. Lookups may run twice, once on the segment's
 * original markup and once normally, and the two hit lists are merged.
 */
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using RentaZo.Common;
using Bridarix.Utils.Threading;
using RentaZo.Common.Diagnostics;
using RentaZo.CoreStructures.Lookup;
using Microsoft.Extensions.DependencyInjection;
using TMException = RentaZo.TranslationMemory.Common.TMException;

namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// Operations that carry a Guid are checked against the temporary TM dictionary first;
    /// everything else goes to the on-disk engine through the wrapper.
    /// </summary>
    public class OldTMEngine : ITMEngine
    {
        /// <summary>
        /// Holds the in-memory temporary TMs created by CreateWithGuid with isTemporary set.
        /// Entries leave only through Delete, which disposes the TemporaryTM before removing it.
        /// </summary>
        private Dictionary<Guid, TemporaryTM> tempTMs = new Dictionary<Guid, TemporaryTM>();

        /// <summary>
        /// Adds the entry through a fresh modification session. When offline is true, the same
        /// entry is also recorded in the TM's TMHistory so it can be replayed later.
        /// </summary>
        public void AddEntryByModifSession(string tmName, TMEngineWrapper.TranslationMemory translationMemory, TMEntry tmEntry, bool offline)
        {
            ModifSession modifSession = null;
            try
            {
                modifSession = translationMemory.GetModifSession();
                // Both licence feature codes are read on every call, so a licence change takes
                // effect on the next entry without reopening the TM.
                var isDocumentContextAllowedInternal = RentaZo.Common.Activation.ActivationHandler.GetAuthCode(LicenceFeature.DocumentContext_Internal) == 1;
                var isDocumentContextAllowed = RentaZo.Common.Activation.ActivationHandler.GetAuthCode(LicenceFeature.DocumentContext) == 1;

                // Context segments are stripped only when neither feature returns code 1. This
                // mutates the caller's TMEntry, so the caller sees the nulls too.
                if (!isDocumentContextAllowedInternal && !isDocumentContextAllowed)
                {
                    tmEntry.PrecedingSegment = null;
                    tmEntry.FollowingSegment = null;
                }

                modifSession.AddEntry(tmEntry);

                // The history entry is written only after the engine accepted the entry, so an
                // AddEntry exception leaves the history untouched.
                if (offline)
                {
                    using (TMHistory tmHistory = TMHistory.Load(translationMemory.Info))
                        tmHistory.AddEntry(tmEntry);
                }
            }
            finally
            {
                // Runs even when AddEntry or the history write throws, so the session is never
                // left open.
                modifSession?.TryDispose();
            }
        }

        /// <summary>
        /// Returns only the new TM's Guid. The wrapper object produced by Create is disposed at
        /// once, so callers must open the TM again by directory to use it.
        /// </summary>
        public Guid Create(TMCreateInfo createInfo)
        {
            // Source languages that LanguageData marks as legacy-only targets are rejected before
            // anything is written to disk.
            if (Languages.LanguageData.IsLegacyOnlyTarget(createInfo.LangCodePair.SourceLangCode))
                throw new UserException(default(ExceptionMessageSources), "TranslationMemory.UnsupportedSourceLanguage", createInfo.LangCodePair.SourceLangCode);
            var res = RentaZo.TMEngineWrapper.TranslationMemory.Create(createInfo);
            var guid = res.Info.Guid;
            res.TryDisposeDirect();
            return guid;
        }

        /// <summary>
        /// For a temporary TM, whether flagged by isTemporary or found in the dictionary, the
        /// method disposes it and returns without touching disk. An unknown Guid flagged temporary
        /// is a no-op. A persistent TM is removed from disk only when deleteOldTMFiles is true;
        /// otherwise nothing happens.
        /// </summary>
        public void Delete(Guid guid, string directory, bool deleteOldTMFiles, bool isTemporary = false)
        {
            // The dictionary check also catches callers that pass isTemporary false for a Guid
            // registered as temporary.
            if (isTemporary || tempTMs.ContainsKey(guid))
            {
                TemporaryTM tempTM = null;
                if (tempTMs.TryGetValue(guid, out tempTM))
                {
                    tempTM.Dispose();
                    tempTMs.Remove(guid);
                }
                return;
            }
            if (deleteOldTMFiles)
            {
                NamedSystemLock namedSystemLock = null;

                try
                {
                    var exclusionMessage = RentaZoResourceManager.Instance.GetResFxString("Message.Exclusion.TM-Delete");
                    exclusionMessage = string.Format(exclusionMessage, guid.ToString(), directory);

                    // The lock name is the TM Guid string, the same key Rename uses, so a delete
                    // and a rename of one TM cannot overlap. The formatted message is passed along
                    // with the lock request.
                    namedSystemLock = NamedSystemLock.AcquireLock(guid.ToString(), exclusionMessage);
                    RentaZo.TMEngineWrapper.TranslationMemory.Delete(directory);
                }
                finally
                {
                    namedSystemLock?.Dispose();
                }
            }
        }

        /// <summary>
        /// Renames the TM folder under a Guid-named system lock and returns the TMInfo read back
        /// from the renamed folder. The lock is released in finally whether the rename succeeds or
        /// throws.
        /// </summary>
        public TMInfo Rename(string tmName, Guid guid, string currentDirectory, string newName, string newPath = null)
        {
            NamedSystemLock namedSystemLock = null;
            try
            {
                var exclusionMessage = RentaZoResourceManager.Instance.GetResFxString("Message.Exclusion.TM-Rename");
                exclusionMessage = string.Format(exclusionMessage, guid, currentDirectory);

                namedSystemLock = NamedSystemLock.AcquireLock(guid.ToString(), exclusionMessage);
                RentaZo.TMEngineWrapper.TranslationMemory.Rename(currentDirectory, newName);

                // The new path is rebuilt by hand as the parent of the current directory plus a
                // backslash plus newName. For example, C:\TMs\Alpha renamed to Beta becomes
                // C:\TMs\Beta, and newPath plays no part.
                string newDirectory = System.IO.Path.GetDirectoryName(currentDirectory) + "\\" + newName;

                // Uses the default throwIfNotFound, so a TMException is raised if the renamed
                // folder does not exist at the computed path.
                TMInfo info = GetInfoFromEngine_BasedOnDir(newDirectory);

                return info;
            }
            finally
            {
                namedSystemLock?.Dispose();
            }
        }

        /// <summary>
        /// Opens the TM at the directory. With IsRepairNeeded it uses the repair entry point and
        /// logs before and after. That path can return null, which is logged as failed and passed
        /// straight back to the caller.
        /// </summary>
        public TMEngineWrapper.TranslationMemory Open(string tmDirectory, bool IsRepairNeeded)
        {
            if (IsRepairNeeded)
            {
                Log.Write("TM is to be opened for repair: \"" + tmDirectory + "\"");
                var openTM = TMEngineWrapper.TranslationMemory.OpenForRepair(tmDirectory);
                Log.WriteVerbose("TM opening for repair: " + (openTM != null ? "successful" : "failed") + " for \"" + tmDirectory + "\"");

                return openTM;
            }
            else
                return TMEngineWrapper.TranslationMemory.Open(tmDirectory);
        }

        /// <summary>
        /// Exposes Open through the ITryDisposable interface, so callers that only need to dispose
        /// the TM do not depend on the wrapper type.
        /// </summary>
        public ITryDisposable OpenAsTryDisposable(string tmDirectory, bool IsRepairNeeded)
        {
            return Open(tmDirectory, IsRepairNeeded);
        }

        /// <summary>
        /// Fetches one entry by key through a short-lived query session and applies the same
        /// context-stripping licence rule as the write paths before returning it.
        /// </summary>
        public TMEntry GetEntry(string tmName, TMEngineWrapper.TranslationMemory translationMemory, int key)
        {
            QuerySession querySession = null;
            try
            {
                querySession = translationMemory.GetQuerySession();
                var entry = querySession.GetEntryByKey(key);
                var isDocumentContextAllowed = RentaZo.Common.Activation.ActivationHandler.GetAuthCode(LicenceFeature.DocumentContext) == 1;
                var isDocumentContextAllowedInternal = RentaZo.Common.Activation.ActivationHandler.GetAuthCode(LicenceFeature.DocumentContext_Internal) == 1;

                // The check dereferences entry, so a key with no stored entry is not handled
                // separately here.
                if (!isDocumentContextAllowed && !isDocumentContextAllowedInternal)
                {
                    entry.PrecedingSegment = null;
                    entry.FollowingSegment = null;
                }
                return entry;
            }
            finally
            {
                querySession?.TryDispose();
            }
        }

        /// <summary>
        /// Updates an entry under optimistic concurrency. The stored entry must exist and carry the
        /// same Modified stamp as the caller's copy; then the stamp is refreshed and the change is
        /// written through a modification session derived from the query session.
        /// </summary>
        public void UpdateEntry(string tmName, TMEngineWrapper.TranslationMemory translationMemory, TMEntry entry, bool offline)
        {
            if (translationMemory == null)
                throw new ArgumentNullException("translationMemory", "Missing legacy TM.");

            TMEngineWrapper.QuerySession querySession = null;
            ModifSession modifSession = null;
            try
            {
                querySession = translationMemory.GetQuerySession(true);
                // The current stored version is read first so both a deleted entry and a
                // concurrent edit are detected before any write.
                TMEntry oldEntry = querySession.GetEntryByKey(entry.Key);

                if (oldEntry == null)
                    throw new EntryDeletedException();
                // A Modified value that differs, as judged by DateTimeHelper.Equals, means someone
                // else saved the entry since the caller read it, so the update is refused with
                // OptimisticConcurrencyException.
                if (!DateTimeHelper.Equals(oldEntry.Modified, entry.Modified))
                    throw new OptimisticConcurrencyException(ConflictSubject.Default);

                // The caller's entry object is stamped with the new UTC time before the write, so
                // on success the caller holds the stamp that a later update must match.
                entry.Modified = DateTime.UtcNow;
                // The modification session is obtained by switching the existing query session
                // rather than opening a new one.
                modifSession = translationMemory.SwitchToModif(querySession);

                var isDocumentContextAllowedInternal = RentaZo.Common.Activation.ActivationHandler.GetAuthCode(LicenceFeature.DocumentContext_Internal) == 1;
                var isDocumentContextAllowed = RentaZo.Common.Activation.ActivationHandler.GetAuthCode(LicenceFeature.DocumentContext) == 1;

                if (!isDocumentContextAllowedInternal && !isDocumentContextAllowed)
                {
                    entry.PrecedingSegment = null;
                    entry.FollowingSegment = null;
                }
                modifSession.ChangeEntry(entry.Key, entry);

                // As in AddEntryByModifSession, offline updates are mirrored into TMHistory only
                // after the engine accepted the change.
                if (offline)
                {
                    using (TMHistory tmHistory = TMHistory.Load(translationMemory.Info))
                        tmHistory.ChangeEntry(entry);
                }
            }
            finally
            {
                // Disposes the sessions in the reverse order of their creation, modification first
                // and then the query session it came from.
                modifSession?.TryDispose();
                querySession?.TryDispose();
            }
        }

        /// <summary>
        /// Deletes a single entry by key. Like UpdateEntry, it first confirms the entry exists
        /// through a query session and then switches that session to modification mode.
        /// </summary>
        public void DeleteEntry(string tmName, TMEngineWrapper.TranslationMemory translationMemory, int key)
        {
            TMEngineWrapper.QuerySession querySession = null;
            ModifSession modifSession = null;
            try
            {
                querySession = translationMemory.GetQuerySession(true);
                TMEntry oldEntry = querySession.GetEntryByKey(key);

                // A key that no longer resolves raises EntryDeletedException instead of silently
                // deleting nothing.
                if (oldEntry == null)
                    throw new EntryDeletedException();

                modifSession = translationMemory.SwitchToModif(querySession);
                modifSession.DeleteEntries(new int[] { key });
            }
            finally
            {
                modifSession?.TryDispose();
                querySession?.TryDispose();
            }
        }

        /// <summary>
        /// Looks up one segment in a persistent TM and returns its TM hits, with the LSC hits
        /// wrapped in sourceInfo. When querySession is null, a temporary session is built from the
        /// query filters and role mask and disposed after the lookup; a supplied session is used as
        /// is and left open.
        /// </summary>
        public TMHit[] Lookup(Guid tmGuid, string tmname, TMEngineWrapper.TranslationMemory translationMemory,
            IQuerySession querySession, TMQueryInfo queryInfo, ServerLookupParams lookupParams, out LookupSourceInfo sourceInfo)
        {
            IQuerySession newQuerySession = null;
            TMSegmentLookupResult segmentHits;
            if (null == querySession)
            {
                // The Guid check runs only when a new session is built, since only then is
                // translationMemory used to create it.
                if (tmGuid != translationMemory.Info.Guid)
                    throw new TMException("TM guid identifier mismatch.");
                ulong roleMask = 0x7F00000000000000UL;
                // A role mask registered for this TM's Guid in lookupParams overrides the built-in
                // default mask.
                if (lookupParams.RoleMasks != null && lookupParams.RoleMasks.ContainsKey(tmGuid))
                {
                    roleMask = lookupParams.RoleMasks[tmGuid];
                }
                newQuerySession = translationMemory.GetQuerySession(false, true,
                    queryInfo.TMFilter != null ? queryInfo.TMFilter.TMFilters : null,
                    queryInfo.TMFilter != null ? queryInfo.TMFilter.SoftFiltersAddUpPenalty : false, roleMask);
            }

            try
            {
                // The caller's session takes precedence, so newQuerySession is non-null only when
                // no session was passed in.
                segmentHits = LookupOneItem(querySession ?? newQuerySession, queryInfo, lookupParams);
            }
            finally
            {
                // Only the session created here is disposed; a session passed in by the caller
                // remains the caller's to dispose.
                newQuerySession?.TryDispose();
            }
            // sourceInfo is assigned only after a successful lookup, so an exception leaves the
            // out parameter unassigned to the caller.
            LookupSourceInfo sourceInfoInstance = new LookupSourceInfo(segmentHits.LSCHits, translationMemory.Name);
            sourceInfo = sourceInfoInstance;
            return segmentHits.TMHits;
        }

        /// <summary>
        /// Fills row tmIndex of allHits, one column per lookup item, with each item's TM hits.
        /// allHits must have at least lookupItems.Length columns; for example, three items fill
        /// allHits[tmIndex,0] to allHits[tmIndex,2].
        /// </summary>
        public void BatchLookup(TMHit[,][] allHits, BatchLookupBestItem[] lookupItems,
            IQuerySession querySession, bool bestOnly, bool unambiguityCheck, TMQueryInfo queryInfo,
            LSCOptions _lscOptions, Guid guid, string tmName, int tmIndex, bool registerMeasurement)
        {
            // The loop index doubles as the segment index handed to BatchLookupOneItem, which uses
            // it to pick the matching diagnostic scope item.
            for (int i = 0; i < lookupItems.Length; i++)
                allHits[tmIndex, i] = BatchLookupOneItem(querySession, queryInfo,
                    lookupItems[i].Segment, lookupItems[i].PrecedingSegment, lookupItems[i].FollowingSegment,
                    lookupItems[i].ContextId, bestOnly, guid, tmName, i, registerMeasurement);
        }

        /// <summary>
        /// Same as the other BatchLookup, but the segments and their contexts arrive as parallel
        /// arrays indexed alike. When registerMeasurement is set, one elapsed time for the whole
        /// batch is appended to lookupTimes.
        /// </summary>
        public void BatchLookup(TMHit[,][] allHits, Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIds,
            IQuerySession querySession, bool bestOnly, bool unambiguityCheck, TMQueryInfo queryInfo,
            LSCOptions _lscOptions, Guid guid, string tmName,
            List<TimeSpan> lookupTimes, int tmIndex, bool registerMeasurement)
        {
            System.Diagnostics.Stopwatch stopwatch = null;
            // This stopwatch times the whole batch; BatchLookupOneItem separately times each
            // segment when registerMeasurement is set.
            if (registerMeasurement)
                stopwatch = System.Diagnostics.Stopwatch.StartNew();

            for (int i = 0; i < segments.Length; i++)
            {
                TMHit[] hits = BatchLookupOneItem(querySession, queryInfo,
                    segments[i], precedingSegments[i], followingSegments[i],
                    contextIds[i], bestOnly, guid, tmName, i, registerMeasurement);
                allHits[tmIndex, i] = hits;
            }

            if (registerMeasurement)
            {
                stopwatch.Stop();
                // Exactly one TimeSpan is added per call, however many segments were looked up.
                lookupTimes.Add(stopwatch.Elapsed);
            }
        }

        public void UpdateInfo(string directory, TMUpdateInfo updateInfo)
        {
            RentaZo.TMEngineWrapper.TranslationMemory.SetInfo(directory, updateInfo);
        }

        /// <summary>
        /// Reads the TM's metadata scheme. A missing directory is reported as
        /// ResourceNotFoundException with an empty Guid, because only the path is known here.
        /// </summary>
        public TMMetaScheme GetMetaScheme(string tmDirectory)
        {
            if (tmDirectory == null)
                throw new ArgumentNullException("tmDirectory");

            if (!System.IO.Directory.Exists(tmDirectory))
                throw new ResourceNotFoundException(Guid.Empty, ExceptionMessageSources.Gui,
                    ResourceUI.GetMessageIdRT(ResourceUI.Msgs.MSG_RESOURCE_NOT_EXIST_IN_TYPE, "TM"), tmDirectory);

            return TMEngineWrapper.TranslationMemory.GetMetaScheme(tmDirectory);
        }

        /// <summary>
        /// Replaces the TM's metadata scheme after validating both arguments and the directory, in
        /// the same way as GetMetaScheme.
        /// </summary>
        public void SetMetaScheme(string tmName, string tmDirectory, TMMetaScheme newscheme)
        {
            if (tmDirectory == null)
                throw new ArgumentNullException("tmDirectory");

            if (newscheme == null)
                throw new ArgumentNullException("newscheme");

            if (!System.IO.Directory.Exists(tmDirectory))
                throw new ResourceNotFoundException(Guid.Empty, ExceptionMessageSources.Gui,
                    ResourceUI.GetMessageIdRT(ResourceUI.Msgs.MSG_RESOURCE_NOT_EXIST_IN_TYPE, "TM"), tmDirectory);

            TMEngineWrapper.TranslationMemory.SetMetaScheme(tmDirectory, newscheme);
        }

        /// <summary>
        /// Runs a concordance search over the given texts through its own query session. The
        /// filters and soft-penalty flag come from tmSettings when present, and none otherwise; the
        /// role mask is the same fixed default that Lookup uses.
        /// </summary>
        public ConcordanceResult ConcordanceEx(string tmName, Guid a, TMEngineWrapper.TranslationMemory translationMemory, string[] texts, ConcordanceSettings settings, bool reverseLookup, TMSettingsFilter tmSettings)
        {
            QuerySession querySession = null;
            try
            {
                querySession = translationMemory.GetQuerySession(false, false,
                    tmSettings != null ? tmSettings.TMFilters : null, tmSettings != null ? tmSettings.SoftFiltersAddUpPenalty : false, 0x7F00000000000000UL);
                return querySession.ConcordanceEx(texts, reverseLookup, settings);
            }
            finally
            {
                querySession?.TryDispose();
            }
        }

        /// <summary>
        /// Writes entries collected while offline in one build session. All new entries are added
        /// before any changed entries are applied, and everything is committed once at the end.
        /// </summary>
        public void StoreOfflineChanges(string tmName, TMEngineWrapper.TranslationMemory tm, List<TMEntry> newEntries, List<TMEntry> changedEntries)
        {
            BuildSession session = null;
            // New properties and picklist values in incoming entries extend the TM scheme, and
            // entries with mismatched property types are accepted with that property ignored.
            TMStorageBehavior sb = TMStorageBehavior.CreateConfirm(TMNewPropertyBehavior.Expand, TMNewPickListValueBehavior.Expand, TMBadPropertyTypeBehavior.Ignore);
            try
            {
                session = tm.GetBuildSession(LifecycleManagedResourceTag.OfflineChanges);

                for (int i = 0; i < newEntries.Count; ++i)
                    session.AddEntry(newEntries[i], sb);

                for (int i = 0; i < changedEntries.Count; ++i)
                    session.ChangeEntry(changedEntries[i]);
                // Commit is reached only if every add and change succeeded; on an exception the
                // session is disposed without being committed.
                session.Commit();
            }
            finally
            {
                session?.TryDispose();
            }
        }

        /// <summary>
        /// Checks whether the filters can be applied to the TM at the directory. Both arguments are
        /// required to be non-null before the wrapper is asked.
        /// </summary>
        public bool AreFiltersApplicable(string tmDirectory, List<TMFilter> fList)
        {
            if (tmDirectory == null)
                throw new ArgumentNullException("tmDirectory");
            if (fList == null)
                throw new ArgumentNullException("fList");

            return TMEngineWrapper.TranslationMemory.AreFiltersApplicable(tmDirectory, fList);
        }

        public bool ArePropertiesApplicable(string tmDirectory, TMEntryMetadata metadata)
        {
            if (tmDirectory == null)
                throw new ArgumentNullException("tmDirectory");
            if (metadata == null)
                throw new ArgumentNullException("metadata");

            return TMEngineWrapper.TranslationMemory.ArePropertiesApplicable(tmDirectory, metadata);
        }

        /// <summary>
        /// Copies the whole TM folder to the destination and returns the latest last-write time
        /// among the source files, which callers can use as the backup's version stamp.
        /// </summary>
        public DateTime Backup(string tmName, string tmDirectory, string destinationDirectory)
        {
            IOHelper.RecursiveCopyDirectory(tmDirectory, destinationDirectory);

            DateTime latestTime = new DateTime(0);
            DirectoryInfo folder = new DirectoryInfo(tmDirectory);

            // GetFiles lists only files directly in the TM folder, so files in subfolders do not
            // affect the returned time. An empty folder yields a zero-tick DateTime.
            var guidArray = folder.GetFiles();

            if (guidArray.Length > 0)
            {
                latestTime = ((FileInfo)guidArray.GetValue(0)).LastWriteTime;
            }

            // Keeps the maximum LastWriteTime. For example, files written at 10:00, 12:30 and
            // 11:15 return 12:30.
            foreach (FileInfo file in guidArray)
            {
                if (file.LastWriteTime > latestTime)
                {
                    latestTime = file.LastWriteTime;
                }
            }

            return latestTime;
        }

        /// <summary>
        /// Restores a TM folder from a backup. The current content is first parked in
        /// temporaryDirectory; if copying the backup fails, the parked content is copied back and
        /// the method returns false. It returns true when the backup was copied in.
        /// </summary>
        public bool Restore(string tmName, string sourceDirectory, string destinationDirectory, string temporaryDirectory, string db)
        {
            bool restored = false;
            // Moving the live content aside first is what makes rollback possible. If this step
            // throws, nothing has been copied and the exception reaches the caller.
            IOHelper.MoveCurrentContentToTempDirectory(destinationDirectory, temporaryDirectory);

            try
            {
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(sourceDirectory, destinationDirectory);
            }
            catch // In case of exception, the content from TMP backup should be moved back as actual content: we have to remove the current directory, then move the old content back.
            {
                // Removes the partially copied backup so the rollback copy starts from an empty
                // destination.
                if (Directory.Exists(destinationDirectory))
                    Directory.Delete(destinationDirectory, true);

                // If this rollback copy also throws, the exception propagates and the temporary
                // copy is kept, because the cleanup below is not reached.
                IOHelper.RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(temporaryDirectory, destinationDirectory);
                restored = true;
            }

            // Cleanup of the parked content is best effort; a failed delete is swallowed so it
            // cannot turn a completed restore into an error.
            if (Directory.Exists(temporaryDirectory))
            {
                try
                {
                    Directory.Delete(temporaryDirectory, true);
                }
                catch { }
            }

            return !restored; // returning false means that the restore failed, and we moved the old content back as actual content.
        }

        public TMInfo GetInfo(string directory, bool throwIfNotFound = true)
        {
            return GetInfoFromEngine_BasedOnDir(directory, throwIfNotFound);
        }

        /// <summary>
        /// Reads TMInfo straight from the TM files at the directory. A missing directory either
        /// throws TMException or returns null, depending on throwIfNotFound.
        /// </summary>
        public TMInfo GetInfoFromEngine_BasedOnDir(string directory, bool throwIfNotFound = true)
        {
            if (!Directory.Exists(directory))
            {
                if (throwIfNotFound)
                    throw new TMException("The TM has been deleted.");
                else
                    return null;
            }

            return TMEngineWrapper.TranslationMemory.GetInfo(directory);
        }

        /// <summary>
        /// Prefers the Info of an already-loaded TM instance from HrLifecycleManager and falls back
        /// to reading the directory. It also falls back when no lifecycle manager exists, the TM is
        /// not loaded, or the loaded instance fails.
        /// </summary>
        public TMInfo GetInfoFromEngine(Guid tmGuid, string directory, bool throwIfNotFound = true)
        {
            // With no lifecycle manager there is nothing loaded to ask, so the Guid is not even
            // validated on this path.
            if (HrLifecycleManager.Instance == null)
                return GetInfoFromEngine_BasedOnDir(directory, throwIfNotFound);

            if (tmGuid == Guid.Empty)
                    throw new ArgumentException("tmGuid can not be an empty Guid");

            // Only a TM that is already loaded is returned; this call does not load one.
            TMEngineWrapper.TranslationMemory tm = HrLifecycleManager.Instance.GetDeferredLoadedResourceIfLoaded(tmGuid) as TMEngineWrapper.TranslationMemory;

            if (tm == null)
                return GetInfoFromEngine_BasedOnDir(directory, throwIfNotFound);

            try
            {
                return tm.Info;
            }
            catch(Exception ex)
            {
                // A TM disposed between lookup and use is an expected race and falls back
                // silently; any other exception is logged before falling back.
                if (!(ex is DisposalConcurrencyException || ex is ObjectDisposedException))
                    Log.WriteError("Getting TMInfo from engine object, unexpected error.");

                return GetInfoFromEngine_BasedOnDir(directory, throwIfNotFound);
            }
        }

        /// <summary>
        /// Like GetInfoFromEngine, but it never reads disk: it returns null when there is no
        /// lifecycle manager, the TM is not loaded, or the loaded instance fails.
        /// </summary>
        public TMInfo GetInfoFromLoadedTM(Guid tmGuid)
        {
            if (HrLifecycleManager.Instance == null)
                return null; // Can't be called from engine

            if (tmGuid == Guid.Empty)
                throw new ArgumentException("tmGuid can not be an empty Guid");

            TMEngineWrapper.TranslationMemory tm = HrLifecycleManager.Instance.GetDeferredLoadedResourceIfLoaded(tmGuid) as TMEngineWrapper.TranslationMemory;

            if (tm == null)
                return null;

            try
            {
                return tm.Info;
            }
            catch (Exception ex)
            {
                if (!(ex is DisposalConcurrencyException || ex is ObjectDisposedException))
                    Log.WriteError("Getting TMInfo from engine object, unexpected error.");

                return null;
            }
        }

        /// <summary>
        /// Best-hit lookup for temporary TMs only; any Guid not in tempTMs raises
        /// NotSupportedException.
        /// </summary>
        public TemporaryTM.TemporaryMemoryHit GetBestHit(Guid tmGuid, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment)
        {
            TemporaryTM tempTM;
            if (tempTMs.TryGetValue(tmGuid, out tempTM))
            {
                return tempTM.GetBestHit(TMEngineType.OldTMEngine, segment, contextId, precedingSegment, followingSegment);
            }
            throw new NotSupportedException("OldTMEngine.GetBestHit(Guid) is only supported for registered in-memory temporary TMs.");
        }

        public TemporaryTM.TemporaryMemoryHit GetBestHit(string tmName, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment, TMITagStrictness tagStrictness)
        {
            throw new NotSupportedException("OldTMEngine.GetBestHit(string) is not supported; use GetBestHit(Guid, ...) for temporary TMs.");
        }

        /// <summary>
        /// Adds an entry to a registered temporary TM. Only the source segment, context ID and
        /// neighbouring segments are passed on, so the target side of tmEntry is not stored.
        /// </summary>
        public void AddEntry(Guid tmGuid, TMEntry tmEntry)
        {
            TemporaryTM tempTM;
            if (tempTMs.TryGetValue(tmGuid, out tempTM))
            {
                tempTM.AddSegment(tmEntry.SourceSegment, tmEntry.ContextID, tmEntry.PrecedingSegment, tmEntry.FollowingSegment);
                return;
            }
            throw new NotSupportedException("OldTMEngine.AddEntry(Guid) is only supported for registered in-memory temporary TMs.");
        }

        public void AddEntry(string tmName, TMEntry tmEntry, bool isImportMode)
        {
            throw new NotSupportedException("OldTMEngine.AddEntry(string) is not supported; use AddEntryByModifSession for persistent TMs or AddEntry(Guid, TMEntry) for temporary TMs.");
        }

        /// <summary>
        /// Registers a new in-memory temporary TM under the given Guid, using the source language
        /// from createInfo. Persistent creation is refused here because it goes through Create.
        /// </summary>
        public Guid CreateWithGuid(TMCreateInfo createInfo, Guid newGuid, TMITagStrictness tagStrictness = TMITagStrictness.DefaultStrict, bool isTemporary = false)
        {
            if (isTemporary)
            {
                // Dictionary.Add throws if the Guid is already registered, so creating the same
                // temporary TM twice fails.
                tempTMs.Add(newGuid, new TemporaryTM(createInfo.LangCodePair.SourceLangCode, false, tagStrictness));
                return newGuid;
            }
            throw new NotSupportedException("OldTMEngine.CreateWithGuid only supports temporary TMs; persistent TMs are created via Create.");
        }

        /// <summary>
        /// Make the TM lookup
        /// If necessary, a secondary lookup is made according the the original markup of the segment
        /// </summary>
        private TMSegmentLookupResult LookupOneItem(IQuerySession querySession, TMQueryInfo queryInfo, BasicLookupParams lookupParams)
        {
            // The extra lookup on the original markup runs only for segments that contain
            // insertions or deletions.
            TMSegmentLookupResult hitsOfOriginalSegmentMarkup = null;
            if (lookupParams.Segment.HasInsertionsOrDeletions)
                hitsOfOriginalSegmentMarkup = getHitsForOriginalSegmentMarkup(querySession, queryInfo, lookupParams);

            // An original-markup result counts as having TM hits only when its array is non-empty.
            // After filtering in processOriginalMarkupHits it holds only hits that scored at least
            // 100.
            bool foundTMHits = hitsOfOriginalSegmentMarkup?.TMHits != null && hitsOfOriginalSegmentMarkup.TMHits.Length > 0;
            bool foundLscHits = hitsOfOriginalSegmentMarkup?.LSCHits != null && hitsOfOriginalSegmentMarkup.LSCHits.Length > 0;
            bool foundSomeHits = foundTMHits || foundLscHits;

            // For best-only lookups, surviving original-markup TM hits are returned alone and the
            // standard lookup is skipped.
            if (lookupParams.BestOnly && foundTMHits)
                return hitsOfOriginalSegmentMarkup;

            var standardHits = lookupSegment(lookupParams.Segment, querySession, queryInfo, lookupParams);
            // The LSC hits are chosen by the change-tracked executer from both lookups' results
            // before the TM hit lists are merged.
            LSCHit[] lscHits = getLSCHits(lookupParams.Segment, standardHits, hitsOfOriginalSegmentMarkup);

            // With no hits at all from the original markup, the standard result is returned as is,
            // with only its LSC hits replaced by the executer's choice.
            if (!foundSomeHits)
            {
                standardHits.LSCHits = lscHits;
                return standardHits;
            }

            // The original-markup count can be zero when only LSC hits were found there.
            // Original-markup hits come first in the merged array: for example, 2 original and 3
            // standard hits give 5 entries, with the originals at indexes 0 and 1.
            int originalMarkupLookupCount = hitsOfOriginalSegmentMarkup.TMHits?.Length ?? 0;
            var tmHits = new TMHit[originalMarkupLookupCount + standardHits.TMHits.Length];
            hitsOfOriginalSegmentMarkup.TMHits?.CopyTo(tmHits, 0);
            standardHits.TMHits.CopyTo(tmHits, originalMarkupLookupCount);

            return new TMSegmentLookupResult() { TMHits = tmHits, LSCHits = lscHits };
        }

        /// <summary>
        /// Looks up one segment for a batch and returns only its TM hits. When registerMeasurement
        /// is set, it times the lookup and reports the hit count and milliseconds to the current
        /// batch diagnostic scope, if one exists.
        /// </summary>
        internal TMHit[] BatchLookupOneItem(IQuerySession querySession, TMQueryInfo queryInfo,
            Segment segment, Segment precedingSegment, Segment FollowingSegment,
            string contextId, bool bestOnly, Guid guid, string tmName, int segmentIndex, bool registerMeasurement)
        {
            System.Diagnostics.Stopwatch stopwatch = null;

            if (registerMeasurement)
                stopwatch = System.Diagnostics.Stopwatch.StartNew();

            // Batch lookups always run with the unambiguity check off and no LSC options.
            BasicLookupParams lookupParams = new BasicLookupParams(segment, precedingSegment, FollowingSegment, contextId,
                bestOnly, unambiguityCheck: false, lscOptions: null);
            TMHit[] hits = LookupOneItem(querySession, queryInfo, lookupParams).TMHits;

            if (registerMeasurement)
            {
                stopwatch.Stop();
                // Measurements are dropped when no diagnostic batch scope is active. When one is,
                // its ScopeItems must be indexed the same way as the batch's segments.
                var diag = DiagnosticManagerBatchScope<TMBatchLookupDiagnosticResult, TMBatchLookupDiagnosticScopeItem>.Current;
                if (diag != null)
                {
                    diag.DiagnosticManager.RegisterMeasurementResult(
                        new TMBatchLookupDiagnosticResult(diag.ScopeItems[segmentIndex], guid, tmName, hits.Length, stopwatch.ElapsedMilliseconds));
                }
            }

            return hits;
        }

        /// <summary>
        /// Asks the change-tracked lookup executer for LSC hits, passing a function that answers
        /// with already computed results instead of running a new search. That function returns the
        /// original-markup LSC hits when the executer passes a segment equal to the original view,
        /// and the standard LSC hits otherwise.
        /// </summary>
        private LSCHit[] getLSCHits(Segment lookupSegment, TMSegmentLookupResult standardHits, TMSegmentLookupResult hitsOfOriginalSegmentMarkup)
        {
            var lookupExecuter = getTrackedLookupExecuter();
            var originalView = lookupSegment.GetOriginalSegmentMarkup();

            // The original view is offered to the executer only when the original-markup lookup
            // produced an LSC array, which happens only for segments with insertions or deletions.
            bool performOnOriginalView = hitsOfOriginalSegmentMarkup?.LSCHits != null;
            var lookupFunction = new Func<Segment, System.Collections.Generic.ICollection<LSCHit>>(s =>
            {
                if (performOnOriginalView && s.Equals(originalView))
                    return hitsOfOriginalSegmentMarkup?.LSCHits;
                else
                    return standardHits.LSCHits;
            });
            return lookupExecuter.Lookup<LSCHit>(lookupSegment, lookupFunction, performOnOriginalView);
        }

        /// <summary>
        /// Resolves the executer by name from DependencyCollector on every call.
        /// </summary>
        private IChangeTrackedLookupExecuter getTrackedLookupExecuter()
        {
            return DependencyCollector.GetDependency<IChangeTrackedLookupExecuter>("ChangeTrackedLookupExecuter");
        }

        /// <summary>
        /// If the segment contains inline tags, then the lookup that we would like to
        /// make is the one using only the text content, not including the inline tags.
        /// However, the content search made in the TM uses the inline tags as well.
        /// This method performs additional work:
        /// 1. If 
        ///     - a perfect (100%) match can be found and,
        ///     - the match does not just match only on text, but also on the inline tags and it has surrounding context
        ///  then that match is a perfect match as well and should be reported really as a 100% hit.
        ///  It might happen that a different sub-100% match is also found, in which case the original "perfect" match has to be filtered out.
        /// 2. If the text alone can generate new matches that were possible, then the worse score should be fixed
        /// to simulate that we have made the lookup with the text parts only.
        /// </summary>
        /// <returns>The list of hits created during the temporary lookup on a segment version without inline markup.</returns>
        private TMSegmentLookupResult getHitsForOriginalSegmentMarkup(IQuerySession querySession, TMQueryInfo queryInfo, BasicLookupParams lookupParams)
        {
            // Both arrays of the returned result stay null when nothing is found, which
            // LookupOneItem treats the same as empty.
            TMSegmentLookupResult segmentHits = new TMSegmentLookupResult();
            var originalLookedupSegment = lookupParams.Segment.GetOriginalSegmentMarkup();
            // The lookup runs on the original-markup view of the segment, while the context
            // segments and options are unchanged from lookupParams.
            var hitsOfOriginalSegmentMarkup = lookupSegment(originalLookedupSegment, querySession, queryInfo, lookupParams);

            segmentHits.LSCHits = hitsOfOriginalSegmentMarkup.LSCHits;
            List<TMHit> hits = null;
            bool foundTMHits = hitsOfOriginalSegmentMarkup.TMHits != null && hitsOfOriginalSegmentMarkup.TMHits.Length > 0;

            // The lookup language is needed only for re-scoring, so it is fetched only when there
            // are TM hits to process.
            if (foundTMHits)
            {
                string lookupLangCode = querySession.GetLookupLanguage(queryInfo.ReverseLookup);
                hits = processOriginalMarkupHits(lookupParams.Segment, hitsOfOriginalSegmentMarkup.TMHits, lookupLangCode);
                segmentHits.TMHits = hits.ToArray();
            }
            
            return segmentHits;
        }

        /// <summary>
        /// Keeps only the hits that scored 100 or more against the original markup and re-scores
        /// each against the segment actually being looked up. Lower hits are dropped, because the
        /// standard lookup covers them.
        /// </summary>
        private List<TMHit> processOriginalMarkupHits(Segment lookedupSourceSegment, TMHit[] hitsOfOriginalSegmentMarkup, string lookupLangCode)
        {
            List<TMHit> hitsToReturn = new List<TMHit>();

            // Hits keep their original order; the re-scored rate is attached to each hit rather
            // than used for sorting.
            for (int i = 0; i < hitsOfOriginalSegmentMarkup.Length; i++)
            {
                var hit = hitsOfOriginalSegmentMarkup[i];
                // All hits that are over 100% when lookuing up the original segment text do not require special handling (they are considered best strict):
                if (hit.MatchRate >= 100)
                {
                    // Fix the match rate in case the cleaned-up text was much shorter than the original, in which some matches just could not
                    // be possible at all. We have to recompute the match rate compared to the stringencty of the goal (which is the clean text, w/o markup):
                    int betterMatchRate = (int)(TMEngineWrapper.TranslationMemory.CalculateFuzzyScore(lookedupSourceSegment, hit.SourceSegment, lookupLangCode));
                    
                    // Hits are always immutable in this point so no defensive copy is needed:
                    hit.MarkAsHitForOriginalSegementVersion(betterMatchRate);
                    
                    // The score is cast to int, which truncates it, so for example a fuzzy score
                    // of 97.6 is stored as 97.
                    hitsToReturn.Add(hit);
                }
            }

            return hitsToReturn;
        }

        /// <summary>
        /// Sends the segment to the query session. Best-only mode returns just TM hits and leaves
        /// LSC hits null, while the full lookup also honours the LSC options from lookupParams.
        /// </summary>
        private TMSegmentLookupResult lookupSegment(Segment s, IQuerySession querySession, TMQueryInfo queryInfo,  BasicLookupParams lookupParams) 
        {
            // The trailing false in the best-only call is passed as is to LookupSegmentBest.
            if (lookupParams.BestOnly)
            {
                TMSegmentLookupResult segmentHits = new TMSegmentLookupResult();
                segmentHits.TMHits = querySession.LookupSegmentBest(s, queryInfo, queryInfo.ReverseLookup, lookupParams.ContextId,
                    lookupParams.PrecedingSegment, lookupParams.FollowingSegment, false);
                return segmentHits;
            }
            else
                return querySession.LookupSegment(s, queryInfo, queryInfo.ReverseLookup, lookupParams.ContextId,
                    lookupParams.PrecedingSegment, lookupParams.FollowingSegment, lookupParams.LscOptions);
        }

        /// <summary>
        /// Passes straight through to the wrapper's query session factory; the Guid and name are
        /// not used by this engine.
        /// </summary>
        public IQuerySession GetQuerySession(Guid tmGuid, string tmName, TMEngineWrapper.TranslationMemory tm, bool batchQuery, bool fragmentSearch, List<TMFilter> filters, bool sumSoftPenalties, ulong roleMaskNPenalties, 
            RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.None)
        {
            return tm.GetQuerySession(batchQuery, fragmentSearch, filters, sumSoftPenalties, roleMaskNPenalties, tag);
        }

        /// <summary>
        /// Passes through to the wrapper's package-creation query session, with the same arguments
        /// as GetQuerySession apart from the batch flag.
        /// </summary>
        public IQuerySession GetQuerySessionForPackageCreation(Guid tmGuid, string tmName, TMEngineWrapper.TranslationMemory tm, bool fragmentSearch, List<TMFilter> filters, bool sumSoftPenalties, ulong roleMaskNPenalties, LifecycleManagedResourceTag tag)
        {
            return tm.GetQuerySessionForPackageCreation(fragmentSearch, filters, sumSoftPenalties, roleMaskNPenalties, tag);
        }

        /// <summary>
        /// Opens a sorted, filterable window over the TM's entries. Neither the session nor the
        /// window is disposed here, so the caller is responsible for both.
        /// </summary>
        public (IQuerySession, IQueryWindow) CreateQueryWindow(TMInfo info, uint windowSize = 0, QueryWindowSortDimension sortDimension = QueryWindowSortDimension.CreationDate, QueryWindowSortOrder sortOrder = QueryWindowSortOrder.Ascending, QueryFilter filter = null, uint duplicateRemovalOptions = 0)
        {
            // Only TMInfo for this engine type is accepted, since the TM is opened with this
            // engine's Open.
            if (info.TMEngineType != TMEngineType.OldTMEngine)
                throw new System.ArgumentException("Invalid TM engine type.");

            // Reuses the TM if the lifecycle manager already holds it for this Guid; otherwise it
            // opens the directory without repair and registers it as a heavy resource.
            var tm = (TMEngineWrapper.TranslationMemory)HrLifecycleManager.Instance.GetLoadedResource_RegisterIfNotRegistered(info.Guid, (guid) => Open(info.Directory, false),
                default(ResourceOwnershipLevel), ResourceDisposalConditions.ConditionForHeavyResources, default(HeavyResourceTypes),
                LifecycleManagedResourceTag.TranslationMemory, info.Name);
            var qsess = tm.GetQuerySession(true, false, null, false, 0x7F00000000000000UL, LifecycleManagedResourceTag.TranslationMemory);
            // A window size of 0 means the default of 10 entries per window.
            var qwin = qsess.GetWindow((int)(windowSize == 0 ? 10 : windowSize), sortDimension, sortOrder, filter, duplicateRemovalOptions);

            return (qsess, qwin);
        }

        /// <summary>
        /// Returns a build session owned by the caller and tagged for lifecycle tracking with
        /// resourceTag.
        /// </summary>
        public IBuildSession GetBuildSession(string tmName, TMEngineWrapper.TranslationMemory translationMemory, LifecycleManagedResourceTag resourceTag)
        {
            return translationMemory.GetBuildSession(resourceTag);
        }

        /// <summary>
        /// Returns a maintenance session owned by the caller, with import passed through to the
        /// wrapper.
        /// </summary>
        public IMaintenanceSession GetMaintenanceSession(string tmName, TMEngineWrapper.TranslationMemory translationMemory, bool import)
        {
            return translationMemory.GetMaintenanceSession(import);
        }

        /// <summary>
        /// Does nothing for this engine, and neither does UnRegister; the TM name and path are not
        /// recorded anywhere.
        /// </summary>
        public void Register(string tmName, string tmPath = null)
        {
        }

        public void UnRegister(string tmName)
        {
        }


        /// <summary>
        /// Converts an existing query session and window into a build session. Either argument may
        /// be null, but a non-null one must be this engine's wrapper type, or InvalidDataException
        /// is thrown.
        /// </summary>
        public IBuildSession SwitchToBuild(string tmName, TMEngineWrapper.TranslationMemory tm, IQuerySession querySession, IQueryWindow queryWindow)
        {
            if (querySession != null && !(querySession is RentaZo.TMEngineWrapper.QuerySession))
                throw new System.IO.InvalidDataException("Invalid QuerySession.");

            if (queryWindow != null && !(queryWindow is RentaZo.TMEngineWrapper.QueryWindow))
                throw new System.IO.InvalidDataException("Invalid QueryWindow.");

            return tm.SwitchToBuild(querySession as RentaZo.TMEngineWrapper.QuerySession, queryWindow as RentaZo.TMEngineWrapper.QueryWindow);
        }

        /// <summary>
        /// Converts a build session back into a query session with the given role mask and tag. A
        /// non-null build session of another engine's type is rejected with InvalidDataException.
        /// </summary>
        public IQuerySession SwitchToQuery(Guid tmGuid, string tmName, TMEngineWrapper.TranslationMemory tm, IBuildSession buildSession, ulong roleMaskNPenalties, RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.None)
        {
            if (buildSession != null && !(buildSession is RentaZo.TMEngineWrapper.BuildSession))
                throw new System.IO.InvalidDataException("Invalid BuildSession.");

            return tm.SwitchToQuery(buildSession as RentaZo.TMEngineWrapper.BuildSession, roleMaskNPenalties, tag);
        }
    }
}
