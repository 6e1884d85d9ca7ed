/*
 * Wraps a termbase engine handle, opened from a directory, behind the ITermbase interface,
 * optionally holding a cross-process named lock keyed by the termbase Guid for as long as the
 * instance lives. Entry reads and lookups open a short-lived query session, and single-entry
 * writes open a short-lived modification session, each disposed in a finally block. Bulk and
 * offline work goes through build sessions, which callers receive wrapped in the nested adapter.
 * Static overloads take the engine object directly, and the instance methods pass their own handle
 * to them. Static helpers also create, delete, inspect and migrate termbases on disk.
 */
using TBReadOnlyException = RentaZo.Termbase.Common.TBReadOnlyException;
using TBVersionException = RentaZo.Termbase.Common.TBVersionException;
using System.Collections.Generic;
using RentaZo.Common.ResFx.Heavy;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;
using RentaZo.TBEngineWrapper;
using System.Drawing;

using RentaZo.Common;
using System;
using System.IO;
using RentaZo.Common.ResFx;
using RentaZo.Security;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Termbase
{
    [Serializable]
    public partial class LocalTB : ITermbase, IDisposable
    {
        /// <summary>
        /// Engine handle opened in the constructor and shared by all instance members; Dispose
        /// releases it and sets it to null.
        /// </summary>
        TermBase myTermbase;

        /// <summary>
        /// Held only when the instance was opened with useSystemLock. It is named after the
        /// termbase Guid, the same name Delete uses, so the open and delete paths contend for one
        /// lock.
        /// </summary>
        NamedSystemLock namedSystemLock;

        /// <summary>
        /// Lets Dispose release the handle and the lock at most once.
        /// </summary>
        bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the engine handle and frees the lock only when called from Dispose(). On the
        /// finalizer path nothing is released and only the flag is set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
                if (disposing)
                {
                    if (myTermbase != null)
                    {
                        myTermbase.Dispose();
                        myTermbase = null;
                    }

                    if (namedSystemLock != null) namedSystemLock.FreeLock();

                    Log.WriteVerbose("TB is actually disposed.");
                }
            disposed = true;
        }

        /// <summary>
        /// Runs only if Dispose was not called, because Dispose suppresses finalization.
        /// </summary>
        ~LocalTB()
        {
            Dispose(false);
        }

        public TermBase InternalTB
        {
            get { return myTermbase; }
        }

        public int AddEntry(TBEntry entry, bool ismoderator)
        {
            return AddEntry(myTermbase, entry, ismoderator);
        }

        /// <summary>
        /// Rejects read-only termbases before any session is opened, then adds through a
        /// modification session and returns whatever that session's AddEntry yields.
        /// </summary>
        public static int AddEntry(TermBase termbase, TBEntry entry, bool ismoderator)
        {
            if (termbase.Info.ReadOnly)
                throw new TBReadOnlyException("Trying to add entry to a readonly termbase");

            entry.LastModified = DateTime.MinValue; // so that the adder won't bother
            entry.Created = DateTime.MinValue; // so that the adder won't bother

            ModifSession mSession = null;
            try
            {
                mSession = termbase.GetModifSession();
                return mSession.AddEntry(entry, ismoderator);
            }
            finally
            {
                if (mSession != null) mSession.TryDispose();
            }
        }

        /// <summary>
        /// Optimistic concurrency check that compares the stored entry's LastModified with the
        /// timestamp the caller read earlier. Example: the caller read the entry at 10:00 and
        /// another user saved it at 10:05, so 10:05 &gt; 10:00 and the call throws. A
        /// TBAppException from GetEntry is taken to mean the entry was deleted and is reported as
        /// the same conflict.
        /// </summary>
        private static void assertNoConcurrentAccess(ModifSession mSession, int id, string user, DateTime timeStamp)
        {
            // DateTime.MinValue means no timestamp is known, so the check is skipped.
            if (timeStamp == DateTime.MinValue) return;
            try
            {
                var existingEntry = mSession.GetEntry(id, user, false);
                if (existingEntry.LastModified > timeStamp)
                    throw new OptimisticConcurrencyException(ConflictSubject.TermbaseEntry);
            }
            catch (TBAppException)
            {
                // Entry deleted
                throw new OptimisticConcurrencyException(ConflictSubject.TermbaseEntry);
            }
        }

        /// <summary>
        /// Read-only is tested through the Info property of this wrapper, which builds a new TBInfo
        /// on each call. The concurrency check runs only when a timestamp is passed, and it runs in
        /// the same session as the delete.
        /// </summary>
        public void DeleteEntry(int id, string user, bool ismoderator, DateTime? timeStamp)
        {
            if (this.Info.IsReadOnly)
                throw new TBReadOnlyException("Trying to delete entry(s) in a readonly termbase");

            ModifSession mSession = null;
            try
            {
                mSession = myTermbase.GetModifSession();
                if (timeStamp.HasValue) assertNoConcurrentAccess(mSession, id, user, timeStamp.Value);
                mSession.DeleteEntries(new int[] { id }, user, ismoderator);
            }
            finally
            {
                if (mSession != null) mSession.TryDispose();
            }
        }

        public DateTime UpdateEntry(TBEntry entry, bool ismoderator)
        {
            return UpdateEntry(myTermbase, entry, ismoderator);
        }

        /// <summary>
        /// Checks the caller's LastModified against the stored one, clears it, updates, then reads
        /// the entry back in the same session. The stored timestamp it returns can be passed as the
        /// expected timestamp of the next update.
        /// </summary>
        public static DateTime UpdateEntry(TermBase termbase, TBEntry entry, bool ismoderator)
        {
            if (termbase.Info.ReadOnly)
                throw new TBReadOnlyException("Trying to update an entry in a readonly termbase");

            ModifSession mSession = null;
            try
            {
                mSession = termbase.GetModifSession();
                // An entry whose LastModified is still DateTime.MinValue skips the conflict check,
                // because assertNoConcurrentAccess returns early for that value.
                assertNoConcurrentAccess(mSession, entry.ID, entry.Modifier, entry.LastModified);
                entry.LastModified = DateTime.MinValue; // so that the updater won't bother
                mSession.UpdateEntry(entry, ismoderator);
                // The read-back uses an empty user name and loads no image; only its timestamp is
                // used.
                return mSession.GetEntry(entry.ID, "", false).LastModified;
            }
            finally
            {
                if (mSession != null) mSession.TryDispose();
            }
        }

        public TBEntry GetEntry(int id, SatelliteResourceTypes resourcesToLoad, string userName)
        {
            return GetEntry(myTermbase, id, resourcesToLoad, userName);
        }

        /// <summary>
        /// Opens its own query session per call; only the Image flag of resourcesToLoad is passed
        /// on, and any other flag has no effect here.
        /// </summary>
        public static TBEntry GetEntry(TermBase termbase, int id, SatelliteResourceTypes resourcesToLoad, string userName)
        {
            QuerySession query = null;
            try
            {
                query = termbase.GetQuerySession(false);
                bool loadSatelliteImage = (resourcesToLoad & SatelliteResourceTypes.Image) != 0;
                return query.GetEntry(id, userName, loadSatelliteImage);
            }
            finally
            {
                if (query != null) query.TryDispose();
            }
        }

        /// <summary>
        /// One query session serves the whole batch. Results keep the order of ids, an empty ids
        /// array yields an empty array, and every entry is read with an empty user name.
        /// </summary>
        public TBEntry[] GetEntries(int[] ids, SatelliteResourceTypes resourcesToLoad)
        {
            QuerySession query = null;
            try
            {
                query = myTermbase.GetQuerySession(false);
                TBEntry[] entries = new TBEntry[ids.Length];
                bool loadSatelliteImages = (resourcesToLoad & SatelliteResourceTypes.Image) != 0;
                for (int i = 0; i < ids.Length; i++)
                    entries[i] = query.GetEntry(ids[i], "", loadSatelliteImages);
                return entries;
            }
            finally
            {
                if (query != null) query.TryDispose();
            }
        }

        public TBEntry GetEntry(int id, string userName)
        {
            // Loads no satellite resources.
            return this.GetEntry(id, SatelliteResourceTypes.None, userName);
        }

        public ITBSatelliteResource GetSatelliteResource(Guid guid)
        {
            return GetSatelliteResource(myTermbase, guid);
        }

        public static ITBSatelliteResource GetSatelliteResource(TermBase termbase, Guid resourceGuid)
        {
            QuerySession query = null;
            try
            {
                query = termbase.GetQuerySession(false);
                return query.GetSatelliteResource(resourceGuid);
            }
            finally
            {
                if (query != null) query.TryDispose();
            }
        }

        /// <summary>
        /// Has no body; each lookup runs synchronously inside its own query session.
        /// </summary>
        public void CancelLookup()
        {
        }

        public TBHit[] Lookup(Segment segment, TBQueryInfo queryInfo, string user)
        {
            return Lookup(myTermbase, segment, queryInfo, user);
        }

        /// <summary>
        /// Works out the effective search and result languages from the query settings, then runs
        /// the segment lookup in a short-lived query session.
        /// </summary>
        public static TBHit[] Lookup(TermBase termbase, Segment segment, TBQueryInfo queryInfo, string user)
        {
            // When SearchSourceLangTerms is false the languages are swapped, so target-language
            // terms are searched. Example: SourceLangName "en", TargetLangName "de" and
            // SearchSourceLangTerms false give effSrcLangCode "de" and effTrgLangCode "en".
            string effSrcLangCode = queryInfo.SearchSourceLangTerms ? queryInfo.SourceLangName : queryInfo.TargetLangName;
            string effTrgLangCode = queryInfo.SearchSourceLangTerms ? queryInfo.TargetLangName : queryInfo.SourceLangName;

            // If effSrcLangCode is null, that indicates a lookup request that returns all
            //  terms, regardless of language (used by the Terminology subtab).
            if (effSrcLangCode == null)
                throw new TBAppException("Only the effective target language of the lookup can be null.");

            QuerySession query = null;
            try
            {
                query = termbase.GetQuerySession(false);
                return query.LookupSegment(
                    segment,
                    effSrcLangCode,
                    effTrgLangCode,
                    queryInfo.FilterCriterion,
                    queryInfo.AllowLazyLanguageMatch,
                    user);
            }
            finally
            {
                if (query != null) query.TryDispose();
            }
        }

        /// <summary>
        /// Opens a build session through the adapter and writes back the global info built from the
        /// current engine info and updateInfo.
        /// </summary>
        public void UpdateInfoEx(TBUpdateInfo updateInfo)
        {
            // The read-only flag on disk is cleared before the build session opens and is not set
            // back by this method.
            if (this.Info.IsReadOnly) this.SetReadOnly(false);

            using (IBatchTermAdder ibSession = GetBuildSession(LifecycleManagedResourceTag.Unspecified))
            {
                TBGlobalInfo info = TBGlobalInfo.CreateWithUpdateInfo(myTermbase.Info, updateInfo);
                ibSession.UpdateInfo(info);
            }
        }

        /// <summary>
        /// Acts on the termbase's base path through a static engine call, not through the open
        /// handle.
        /// </summary>
        public void SetReadOnly(bool isReadOnly)
        {
            TermBase.SetReadOnly(myTermbase.GetBasePath(), isReadOnly);
        }

        public TBHit[] ManualLookup(string term, ManualTBLookupSettings queryInfo, string user)
        {
            return ManualLookup(myTermbase, term, queryInfo, user);

        }
        /// <summary>
        /// Same language swap as Lookup, driven by searchInTarget, followed by a swap of the
        /// returned hits back to the caller's orientation.
        /// </summary>
        public static TBHit[] ManualLookup(TermBase termbase, string term, ManualTBLookupSettings queryInfo, string user)
        {
            string effSrcLangCode = queryInfo.searchInTarget ? queryInfo.trgLangName : queryInfo.srcLangName;
            string effTrgLangCode = queryInfo.searchInTarget ? queryInfo.srcLangName : queryInfo.trgLangName;

            // If effSrcLangCode is null, that indicates a lookup request that returns all
            //  terms, regardless of language (used by the Terminology subtab).
            if (effSrcLangCode == null)
                throw new TBAppException("Only the effective target language of the lookup can be null.");

            TBHit[] hits;
            QuerySession query = null;
            try
            {
                query = termbase.GetQuerySession(false);
                hits = query.LookupManual(
                    term,
                    effSrcLangCode,
                    effTrgLangCode,
                    queryInfo.FilterCriterion,
                    queryInfo.allowLazyLanguageMatch,
                    queryInfo.exactMatchesOnly,
                    user);
            }
            finally
            {
                if (query != null) query.TryDispose();
            }

            // When the search ran in the target language, each hit is rebuilt with its source and
            // target fields exchanged. Example: for an en→de pair searched in German, a hit
            // reported with source de and target en is returned with source en and target de. A
            // null result is returned as null.
            if (hits != null && queryInfo.searchInTarget)
            {
                TBHit[] oldHits = hits;
                hits = new TBHit[oldHits.Length];

                for (int i = 0; i < oldHits.Length; i++)
                {
                    TBHit oldHit = oldHits[i];
                    hits[i] = new TBHit(
                        oldHit.Entry, oldHit.TargetLanguage, oldHit.TargetTermIndex, oldHit.TargetTerm,
                        oldHit.SourceLanguage, oldHit.SourceTermIndex, oldHit.SourceTerm, oldHit.MatchRate,
                        oldHit.StartPosInSegment, oldHit.LengthInSegment);
                }
            }

            return hits;
        }

        /// <summary>
        /// Passes straight to the engine; the overload below adds the ignoreReadOnly switch.
        /// </summary>
        public IViewSession GetViewSession(string userName, bool userIsModerator, LifecycleManagedResourceTag tag)
        {
            return myTermbase.GetViewSession(userName, userIsModerator, tag);
        }

        public IViewSession GetViewSession(string userName, bool userIsModerator, bool ignoreReadOnly, LifecycleManagedResourceTag tag)
        {
            return myTermbase.GetViewSession(userName, userIsModerator, ignoreReadOnly, tag);
        }

        public MaintenanceSession GetMaintenanceSession()
        {
            return myTermbase.GetMaintenanceSession();
        }

        /// <summary>
        /// Wraps the engine build session in the nested adapter, so disposing the adapter disposes
        /// the engine session.
        /// </summary>
        public IBatchTermAdder GetBuildSession(LifecycleManagedResourceTag tag)
        {
            return new BatchTermAdder(myTermbase.GetBuildSession(tag));
        }

        public TBInfo Info
        {
            // Builds a new TBInfo from the engine info on every access; repeated reads create
            // separate objects.
            get { return new TBInfo(myTermbase.Info); }
        }

        /// <summary>
        /// Static engine call that does not use this instance's termbase.
        /// </summary>
        public bool TryParseCPMWildCards(string wildText, string langCode, ref string cleanText, ref int[] prefixBoundaries)
        {
            return TBEngineWrapper.ModifSession.TryParseCPMWildCards(wildText, langCode, ref cleanText, ref prefixBoundaries);
        }

        public bool IsCustomPrefixAvailable(string langCode)
        {
            return TBEngineWrapper.ModifSession.IsCustomPrefixAvailable(langCode);
        }

        /// <summary>
        /// Private; instances come only from Open. The optional lock is taken before the termbase
        /// is opened.
        /// </summary>
        private LocalTB(Guid guid, string directory, bool useSystemLock)
        {
            if (useSystemLock)
            {
                // lock other processes from opening termbases
                string exclusionMessage = RentaZoResourceManager.Instance
                    .GetResFxString("Message.Exclusion.TB-Open", null);

                // The resource string is formatted with the Guid as {0} and the directory as {1}.
                exclusionMessage = string.Format(exclusionMessage, guid.ToString(), directory);

                namedSystemLock = NamedSystemLock.AcquireLock(
                    guid.ToString(),
                    exclusionMessage);
            }

            try
            {
                myTermbase = TermBase.Open(directory);

            }
            catch (Exception)
            {
                // On a failed open the lock is freed and cleared before the exception is rethrown,
                // so a termbase that could not be opened does not stay locked for other processes.
                if (namedSystemLock != null)
                {
                    namedSystemLock.FreeLock();
                    namedSystemLock = null;
                }
                throw;
            }
        }

        public static void Create(TBCreateInfo createInfo)
        {
            Create(createInfo, null, null);
        }

        /// <summary>
        /// Creates the termbase on disk and optionally fills it with entries in one build session;
        /// entries may be null, and user is not used by this code.
        /// </summary>
        public static void Create(TBCreateInfo createInfo, List<TBEntry> entries, String user)
        {
            TBGlobalInfo info = TBGlobalInfo.CreateFromTBCreateInfo(createInfo);

            // The new termbase is disposed at the end, so Create leaves nothing open; an instance
            // must be obtained through Open.
            using (TermBase termbase = TermBase.Create(info, createInfo.MetaDefinition, createInfo.InitialMetaValues))
            {
                if (entries != null)
                {
                    BuildSession builds = null;
                    try
                    {
                        builds = termbase.GetBuildSession(LifecycleManagedResourceTag.MTTermbase);
                        foreach (TBEntry entry in entries)
                        {
                            builds.AddEntry(entry);
                        }
                        // Commit runs only after every entry was added; if an add throws, the
                        // session is disposed without Commit.
                        builds.Commit();
                    }
                    finally
                    {
                        if (builds != null) builds.TryDispose();
                    }
                }
            }           
        }



        /// <summary>
        /// Logs before and after construction; if the constructor throws, only the first message is
        /// written and the exception propagates.
        /// </summary>
        public static LocalTB Open(Guid guid, string directory, string name, bool useSystemLock)
        {
            Log.WriteVerbose("Try to load TB: " + name + ", " + guid);

            LocalTB result = new LocalTB(guid, directory, useSystemLock);

            Log.WriteVerbose("TB loaded: " + name + ", " + guid);

            return result;
        }

        /// <summary>
        /// A missing directory either throws or returns null, as throwIfNotFound chooses; an
        /// existing one is read by the engine.
        /// </summary>
        public static TBInfo GetInfo(string path, bool throwIfNotFound = true)
        {
            if (!Directory.Exists(path))
            {
                if (throwIfNotFound)
                {
                    throw new TBException("TB not found.");
                }
                else
                {
                    return null;
                }
            }
            return new TBInfo(TermBase.GetInfo(path));
        }

        public static void AssertCompatibleVersion(string path)
        {
            TermBase.AssertCompatibleVersion(path);
        }
        /// <summary>
        /// Takes the same Guid-named lock as the open path, deletes, and disposes the lock in
        /// finally even when the deletion throws.
        /// </summary>
        public static void Delete(Guid guid, string path)
        {
            NamedSystemLock namedSystemLock = null;
            try
            {
                // lock other processes form opening/deleting the termbase
                string exclusionMessage = RentaZoResourceManager.Instance
                    .GetResFxString("Message.Exclusion.TB-Delete", null);

                exclusionMessage = string.Format(exclusionMessage, guid.ToString(), path);

                namedSystemLock = NamedSystemLock.AcquireLock(
                    guid.ToString(),
                    exclusionMessage);

                TermBase.Delete(path);
            }
            finally
            {
                if (namedSystemLock != null) namedSystemLock.Dispose();
            }
        }

        /// <summary>
        /// Empty Guids are only logged as a warning; creation goes on regardless.
        /// </summary>
        public static void CreateOffline(TBGlobalInfo tbGlobalInfo, string constructDataFile)
        {
            if (tbGlobalInfo.Guid == Guid.Empty || tbGlobalInfo.OriginalGuid == Guid.Empty)
                Log.WriteWarning("Guid or OriginalGuid for offline TB create was Empty. It should not be.");

            // Creates an empty termbase and fills it from the construct data file through a build
            // session.
            using (TermBase termbase = TermBase.Create(tbGlobalInfo, null, null))
            {
                BuildSession session = null;
                try
                {
                    session = termbase.GetBuildSession(LifecycleManagedResourceTag.Unspecified);
                    session.ProcessOfflineConstructData(constructDataFile);
                }
                finally
                {
                    if (session != null) session.TryDispose();
                }
            }
        }

        /// <summary>
        /// Compares the stored offline rights numerically. Example: stored 1 and requested 2
        /// throws, while equal values pass.
        /// </summary>
        public static void AssertOfflineRight(string path, int requestedPermission)
        {
            int permission = TermBase.GetOfflineRights(path);
            if (permission < requestedPermission) throw new UnAuthorizedAccessException();
        }

		/// <summary>
		/// Reads the dirty state of the offline copy through a build session. The read-only flag is
		/// cleared around that call and set again afterwards.
		/// </summary>
		public bool IsOffLineSynchNeeded()
        {
			bool wasReadOnly = this.Info.IsReadOnly;
			if (wasReadOnly) SetReadOnly(false);

			bool dirty = false;
            BuildSession bSession = null;
            try
            {
                bSession = myTermbase.GetBuildSession(LifecycleManagedResourceTag.Unspecified);
                dirty = bSession.IsOfflineCopyDirty();
            }
            finally
            {
                if (bSession != null) bSession.TryDispose();
            }

			if (wasReadOnly) SetReadOnly(true);

			return dirty;
        }

        /// <summary>
        /// Brings a termbase to the current format and updates tbinfo.Version in place on the
        /// caller's object.
        /// </summary>
        public static void Convert(TBGlobalInfo tbinfo, SetMaxProgress setMaxProgress, StepProgress stepProgress)
        {
            Log.WriteVerbose("Try to convert TB: " + tbinfo.Name + ", " + tbinfo.Guid);

            try
            {
                // Used as a probe: if the directory exists and the version check passes, the
                // termbase is already current and only the version number in tbinfo is aligned.
                GetInfo(tbinfo.Directory, true);
                AssertCompatibleVersion(tbinfo.Directory);
                Log.WriteVerbose("Migrater: TB has been already converted.");
                if (tbinfo.Version != TBGlobalInfo.CurrentVersion)
                {
                    Log.WriteVerbose("Migrater: TBGlobalInfo version has been synched with TermBase.");
                    tbinfo.Version = TBGlobalInfo.CurrentVersion;
                }
                return;
            }
            catch (TBVersionException exc)
            {
                // Only a version error marked Legacy leads to migration; any other version error
                // is passed on, as are other exceptions such as a missing directory.
                if (!exc.Legacy) throw exc;

                using (Migrater migrater = new Migrater(tbinfo))
                {
                    migrater.Migrate(setMaxProgress, stepProgress, true);
                }

                tbinfo.Version = TBGlobalInfo.CurrentVersion;
            }

            Log.WriteVerbose("TB converted.");
        }

        #region BatchTermAdder

        /// <summary>
        /// Adapter exposing an engine BuildSession as IBatchTermAdder; each member forwards to the
        /// wrapped session without adding logic.
        /// </summary>
        private class BatchTermAdder : IBatchTermAdder
        {
            public BatchTermAdder(BuildSession buildSession)
            {
                // Rejects null up front, so every forwarding member can use the wrapped session
                // without a check.
                if (buildSession == null)
                    throw new ArgumentNullException("buildSession");

                internalBuildSession = buildSession;
            }

            public void AddEntry(TBEntry entry)
            {
                internalBuildSession.AddEntry(entry);
            }

            public void CancelCommit()
            {
                internalBuildSession.CancelCommit();
            }

            public void Commit()
            {
                internalBuildSession.Commit();
            }

            public void SetEntry(TBEntry entry)
            {
                internalBuildSession.SetEntry(entry);
            }

            public void UpdateEntry(TBEntry entry)
            {
                internalBuildSession.UpdateEntry(entry);
            }

            public TBEntry GetEntry(int entryId, String user, Boolean loadImage)
            {
                return internalBuildSession.GetEntry(entryId, user, loadImage);
            }

            public TBMetaData CustomMetas
            {
                get { return internalBuildSession.CustomMetas; }
            }

            public TBGlobalInfo Info
            {
                get { return internalBuildSession.Info; }
            }

            public TBMetaDefinitionData MetaDefinitions
            {
                get { return internalBuildSession.MetaDefinitions; }
            }

            public void UpdateMetaDefinitions(TBMetaDefinitionData metaDefs)
            {
                internalBuildSession.UpdateMetaDefinitions(metaDefs);
            }

            public void UpdateCustomMetas(TBMetaData customMetas)
            {
                internalBuildSession.UpdateCustomMetas(customMetas);
            }

            public void UpdateInfo(TBGlobalInfo tbInfo)
            {
                internalBuildSession.UpdateInfo(tbInfo);
            }

            public void ConvertToQTerm()
            {
                internalBuildSession.ConvertToQTerm();
            }

            #region ITBOfflinesynch Members

            public void CancelGetOfflineConstructData()
            {
                internalBuildSession.CancelGetOfflineConstructData();
            }

            public void CancelGetSynchroUploadData()
            {
                internalBuildSession.CancelGetSynchroUploadData();
            }

            public void CancelProcessOfflineConstructData()
            {
                internalBuildSession.CancelProcessOfflineConstructData();
            }

            public void CancelProcessSynchroDownloadData()
            {
                internalBuildSession.CancelProcessSynchroDownloadData();
            }

            public void CancelSynchronizeMaster()
            {
                internalBuildSession.CancelSynchronizeMaster();
            }

            public void GetOfflineConstructData(string fileName, string userName, int userRights)
            {
                internalBuildSession.GetOfflineConstructData(fileName, userName, userRights);
            }

            public void GetSynchroUploadData(string fileName)
            {
                internalBuildSession.GetSynchroUploadData(fileName);
            }

            public bool IsOfflineCopyDirty()
            {
                return internalBuildSession.IsOfflineCopyDirty();
            }

            public void ProcessOfflineConstructData(string fileName)
            {
                internalBuildSession.ProcessOfflineConstructData(fileName);
            }

            public int ProcessSynchroDownloadData(string fileName)
            {
                return internalBuildSession.ProcessSynchroDownloadData(fileName);
            }

            public void ReleaseOfflineCopy(Guid offlineGuid)
            {
                internalBuildSession.ReleaseOfflineCopy(offlineGuid);
            }

            public void SynchroFinished(Guid offlineGuid, int transactionId)
            {
                internalBuildSession.SynchroFinished(offlineGuid, transactionId);
            }

            public void SynchronizeMaster(string fileNameUploaded, string fileNameToDownload, Guid offlineGuid,
                                          string userName, int userRights)
            {
                internalBuildSession.SynchronizeMaster(fileNameUploaded, fileNameToDownload, offlineGuid,
                                                       userName, userRights);
            }

            /// <summary>
            /// Disposes the wrapped engine session, which GetBuildSession handed over to this
            /// adapter.
            /// </summary>
            public void Dispose()
            {
                if (internalBuildSession!=null)
                    internalBuildSession.TryDispose();
            }

            #endregion

            /// <summary>
            /// Set once in the constructor and never replaced.
            /// </summary>
            private BuildSession internalBuildSession;
        }
        #endregion

        /// <summary>
        /// Carries the cause of a failed open as its inner exception under a fixed message.
        /// </summary>
        public class FailedToOpenTBForMigrationException : Exception
        {
            public FailedToOpenTBForMigrationException(Exception innerException)
                : base("Failed to open TB for migration", innerException)
            { }
        }

    }

}
