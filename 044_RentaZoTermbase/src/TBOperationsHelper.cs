using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Bridarix.Utils;
using Bridarix.Utils.Threading;

using RentaZo.Common;

using RentaZo.CoreStructures;

using RentaZo.Languages;

using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;

using RentaZo.Security;

using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

using System.Linq;
using RentaZo.TranslationEnvironment;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase {

    public static partial class TBOperationsHelper {
        /// <summary>
        /// Adds an entry to the termbase and returns its ID
        /// </summary>
        /// <param name="entry">The entry to insert. LastModified and Created instance values are ignored.</param>
        /// <returns>The newly calculated ID</returns>
        public static int AddEntry(this ITermBase termbase, TBEntry entry, bool ismoderator) {
            // A read-only termbase is rejected here, before any session is opened, so nothing is
            // written.
            if (termbase.Info.ReadOnly) throw new TBReadOnlyException("Trying to add entry to a readonly termbase");

            // The timestamps are reset so that the session, not the caller, sets Created and
            // LastModified; values already on the entry are never kept.
            entry.LastModified = DateTime.MinValue;
            entry.Created = DateTime.MinValue;

            // The modification session is disposed on every path, including when AddEntry throws.
            var mSession = termbase.GetModifSession(); try {

                int addedEntry = mSession.AddEntry(entry, ismoderator);

                return addedEntry;
            } finally { mSession.TryDispose(); }
        }

        /// <summary>
        /// Loads an entry from a Termbase.
        /// </summary>
        /// <param name="termbase"></param>
        /// <param name="id">the id of the entry</param>
        /// <param name="resourcesToLoad">
        /// If set to SatelliteResourceTypes.None, only the main entry data is loaded. 
        /// If set to SatelliteResourceTypes.Image, the main entry data is loaded and the attachments of 
        /// the entry is loaded as well. Since the returned TBEntry instance aggregates the 
        /// Attachments collection, one need not use the resource Guids to retrieve the resources one by one.
        /// </param>
        /// <returns>Returns a clone that is completely detached from the termbase. The caller can free the termbase
        /// immediately after this call even if the entry has attachment resources.</returns>
        public static TBEntry GetEntry(this ITermBase termbase, int id, SatelliteResourceTypes resourcesToLoad, string userName) {
            var qSession = termbase.GetQuerySession(); try {

                // Only the Attachments flag is tested; any other bits in resourcesToLoad have no
                // effect on what is loaded.
                bool loadAttachments = (resourcesToLoad & SatelliteResourceTypes.Image) != 0;

                var result = qSession.GetEntry(id, userName, loadAttachments);

                return result;
            } finally { qSession.TryDispose(); }
        }

        /// <summary>
        /// Loads each ID in order through one query session, so result[i] always belongs to ids[i].
        /// An empty ids array gives an empty array. The user name passed for each entry is an empty
        /// string.
        /// </summary>
        public static TBEntry[] GetEntries(this ITermBase myTermbase, int[] ids, SatelliteResourceTypes resourcesToLoad) {
            var mSession = myTermbase.GetQuerySession(); try {
                var result = new TBEntry[ids.Length];
                bool loadAttachments = (resourcesToLoad & SatelliteResourceTypes.Image) != 0;
                for(int i = 0; i < ids.Length; i++) {
                    
                    result[i] = mSession.GetEntry(ids[i], "", loadAttachments);                    
                }

                return result;
            } finally { mSession.TryDispose(); }
        }


        /// <summary>
        /// Sugar around the interface function
        /// </summary>
        public static TBEntry GetEntry(this ITermBase myTermbase, int id, string userName) {
            return myTermbase.GetEntry(id, SatelliteResourceTypes.None, userName);
        }

        /// <summary>
        /// Same as ITermbase.GetSatelliteResource, but has QuerySession instead of ModifSession. The resource returned by a 
        /// QuerySession has read-only access rights, so if the caller wants read-write access, we need an additional method
        /// even though the goal is the same.
        /// 
        /// Also there is a threading issue that must be avoided: ITermBase.GetSatelliteResource fails if called from another
        /// thread than creating the termbase even in readonly mode.
        /// </summary>
        public static ITBSatelliteResource GetSatelliteResource(this ITermBase termbase, Guid resourceGuid) {
            // A query session is used here, so the returned resource carries the read-only rights
            // of that session.
            var qSession = termbase.GetQuerySession(); try {
                return qSession.GetSatelliteResource(resourceGuid);
            } finally { qSession.TryDispose(); }
        }

        /// <summary>
        /// Deletes a single entry from the termbase
        /// </summary>
        /// <param name="id">the ID of the Entry to delete</param>
        public static void DeleteEntry(this ITermBase myTermbase, int id, string user, bool ismoderator, DateTime? timeStamp) {
            // The read-only check comes first, so a read-only termbase throws before any
            // concurrency check is made.
            if (myTermbase.Info.ReadOnly) throw new TBReadOnlyException("Trying to delete entry(s) in a readonly termbase");

            var mSession = myTermbase.GetModifSession(); try {
                // A null timeStamp skips the conflict check and the delete always goes ahead.
                if (timeStamp != null){
                    AssertNoConcurrentAccess(mSession, id, user, timeStamp.Value);
                }
                // The single ID is wrapped in an array because the session deletes only in
                // batches.
                mSession.DeleteEntries(new int[] { id }, user, ismoderator);
            } finally { mSession.TryDispose(); }
        }

        /// <summary>
        /// Optimistic concurrency check. DateTime.MinValue means the caller has no timestamp, so no
        /// check is made. Otherwise the stored entry must not have been modified after timeStamp.
        /// For example, if the caller read the entry at 10:00 and the stored LastModified is now
        /// 10:05, the call throws.
        /// </summary>
        private static void AssertNoConcurrentAccess(IModifSession mSession, int id, string user, DateTime timeStamp){
            if (timeStamp == DateTime.MinValue){
                return;
            }
            // Any TBAppException raised while reading the stored entry, such as one for an entry
            // that is already gone, is logged and reported as a concurrency conflict rather than
            // passed on.
            try {
                if (mSession.GetEntry(id, user).LastModified > timeStamp){
                    throw new OptimisticConcurrencyException(ConflictSubject.Entry);
                }
            }
            catch (TBAppException ex){
                Log.WriteWarning("There is an error getting a TB entry: " + ex);
                throw new OptimisticConcurrencyException(ConflictSubject.Entry);
            }
        }

        /// <summary>
        /// Updates entries in the termbase
        /// </summary>
        /// <param name="entries">The entries to update. LastModified instance values are ignored.</param>
        /// <returns></returns>
        public static IEnumerable<DateTime> UpdateEntries(this ITermBase termbase, IEnumerable<TBEntry> entries, bool ismoderator) {
            // All entries share one session. If the check fails for the third entry, the first two
            // have already been updated and remain updated.
            if (termbase.Info.ReadOnly) throw new TBReadOnlyException("Trying to update an entry in a readonly termbase");

            var mSession = termbase.GetModifSession(); try{
                var timeStamps = new List<DateTime>();
                foreach (var entry in entries){
                    // The check must run before LastModified is cleared on the next line. Once
                    // cleared, the value is MinValue, and the check would be skipped.
                    AssertNoConcurrentAccess(mSession, entry.ID, entry.Modifier, entry.LastModified);
                    // This is cleared so that the session stamps the new modification time itself.
                    entry.LastModified = DateTime.MinValue;
                    mSession.UpdateEntry(entry, ismoderator);
                    // The stored entry is read back to learn the time the session assigned. The
                    // returned list has one timestamp per entry, in input order.
                    timeStamps.Add(mSession.GetEntry(entry.ID, string.Empty).LastModified);
                }

                return timeStamps;
            } finally { mSession.TryDispose(); }
        }

        /// <summary>
        /// Single-entry form of UpdateEntries with the same order of steps: check, clear
        /// LastModified, update, then read back the new LastModified.
        /// </summary>
        public static DateTime UpdateEntry(this ITermBase termbase, TBEntry entry, bool ismoderator) {
            if (termbase.Info.ReadOnly) throw new TBReadOnlyException("Trying to update an entry in a readonly termbase");

            var mSession = termbase.GetModifSession(); try {
                AssertNoConcurrentAccess(mSession, entry.ID, entry.Modifier, entry.LastModified);
                entry.LastModified = DateTime.MinValue;
                mSession.UpdateEntry(entry, ismoderator);
                return mSession.GetEntry(entry.ID, entry.Modifier).LastModified;
            } finally { mSession.TryDispose(); }
        }

        /// <summary>
        /// Maps a relationship type to the type the reverse link must carry. Symmetric types map to
        /// themselves. Generic and Specific map to each other. Every other type maps to Undefined,
        /// which means no reverse link is kept.
        /// </summary>
        public static TBEntryRelationshipType GetOppositeOfRelationshipType(TBEntryRelationshipType type) {
            switch (type) {
                case TBEntryRelationshipType.Synonym:
                case TBEntryRelationshipType.Antonym:
                case TBEntryRelationshipType.Homonym:
                case TBEntryRelationshipType.Cohyponym:
                    return type;
                case TBEntryRelationshipType.Hypernym:
                    return TBEntryRelationshipType.Hyponym;
                case TBEntryRelationshipType.Hyponym:
                    return TBEntryRelationshipType.Hypernym;
                default:
                    return TBEntryRelationshipType.None;
            }
        }

        /// <summary>
        /// Adds a relationship by number (ID) and relationship type
        /// </summary>
        /// <param name="sourceEntryId">The source number</param>
        /// <param name="targetEntryID">The target number</param>
        /// <param name="relationshipType">the type of the relationship</param>

        public static void AddRelationship(this ITermBase termbase, int sourceEntryId, int targetEntryID, TBEntryRelationshipType relationshipType) {
			if (termbase.Info.ReadOnly) throw new TBReadOnlyException("Trying to add a relationship in a readonly termbase");

            var mSession = termbase.GetModifSession(); try
            {
                // The opposite is computed before writing so that both directions are added in the
                // same session.
                TBEntryRelationshipType opposite = GetOppositeOfRelationshipType(relationshipType);

                mSession.AddRelationship(sourceEntryId, targetEntryID, relationshipType);
                // For a Generic link from 5 to 9, this also adds a Specific link from 9 to 5.
                // Undefined types get a one-way link only.
                if (opposite != TBEntryRelationshipType.None) mSession.AddRelationship(targetEntryID, sourceEntryId, opposite);
            } finally { mSession.TryDispose(); }
        }

        private static List<EntryRelationship> entryRelationshipRepository = new List<EntryRelationship>();
        public class EntryRelationship {
            public Guid TBGuid { get; set; }
            public int SourceEntryID { get; set; }
            public int TargetEntryID { get; set; }
            public TBEntryRelationshipType RelationshipType { get; set; }

            public EntryRelationship(Guid tbGuid, int sourceEntryId, int targetEntryId, TBEntryRelationshipType relationshipType) {
                TBGuid = tbGuid;
                SourceEntryID = sourceEntryId;
                TargetEntryID = targetEntryId;
                RelationshipType = relationshipType;
            }
        }

        public class EntryRelationshipDemo {
            public int TargetEntryID { get; set; }
            public TBEntryRelationshipType RelationshipType { get; set; }
        }

        /// <summary>
        /// The three arrays are read by index in parallel. The loop runs over
        /// sourceEntryIds.Length, so the other two arrays must be at least that long.
        /// </summary>
        public static void DeleteRelationship(this ITermBase termbase, int[] sourceEntryIds, int[] targetEntryIDs, TBEntryRelationshipType[] relationshipTypes) {
            if (termbase.Info.ReadOnly) throw new TBReadOnlyException("Trying to delete a relationship in a readonly termbase");

            var mSession = termbase.GetModifSession(); try {
                for(int i = 0; i < sourceEntryIds.Length; i++) {
                    TBEntryRelationshipType opposite = GetOppositeOfRelationshipType(relationshipTypes[i]);

                    mSession.DeleteRelationship(sourceEntryIds[i], targetEntryIDs[i], relationshipTypes[i]);
                    // This removes the reverse link that AddRelationship created, so both
                    // directions stay consistent.
                    if (opposite != TBEntryRelationshipType.None) mSession.DeleteRelationship(targetEntryIDs[i], sourceEntryIds[i], opposite);
                }
            } finally { mSession.TryDispose(); }
        }

        /// <summary>
        /// Gets the relationships of the entry with the specified IDs in an IEnumerable of id, TBEntryRelationshipInfo[] pairs.
        /// </summary>
        public static IEnumerable<Tuple<int, List<TBEntryRelationshipInfo>>> ListEntryRelationships(this ITermBase termbase, int[] sourceEntryIds, SatelliteResourceTypes resourcesToLoad) {
            // This is an iterator, so the query session is opened only when enumeration starts and
            // stays open until enumeration ends or the enumerator is disposed.
            var qSession = termbase.GetQuerySession(); try {
                foreach (int id in sourceEntryIds)
                    yield return new Tuple<int, List<TBEntryRelationshipInfo>>(id, qSession.ListEntryRelationships(id));
            } finally { qSession.TryDispose(); }
        }



        /// <summary>
        /// Renames a termbase: it moves directory, sets a new name in the info file, and keeps the GUID the same.
        /// Opening the moved termbase again by GUID must be possible after this call.
        /// </summary>
        public static TBInfo Rename(System.Guid tbGuid, string directory, string newName) {
            // Held in a variable outside the try block so that the finally block can release the
            // lock even when acquiring it or renaming fails.
            NamedSystemLock tbDeleteLock = null;
            try {
                string tbGuidStr = tbGuid.ToString();

                // aquire named lock, but don't wait for it too long as the user would be annoyed
                string errorMessage = RentaZoResourceManager.Instance.GetResFxString("Message.Exclusion.TM-Delete");
                errorMessage = String.Format(errorMessage, tbGuidStr, directory);
                // The named lock is keyed by the termbase GUID string, so a rename and a delete of
                // the same termbase exclude each other.
                tbDeleteLock = NamedSystemLock.AcquireLock(tbGuidStr, errorMessage);

                TermBaseFactoryProvider.Factory.Rename(directory, newName);

                // The new path is the parent folder of the old directory joined with newName, so
                // the termbase stays in the same parent folder.
                string newPath = Path.GetDirectoryName(directory) + "\\" + newName;

                // Create the TBInfo instance only when needed to avoid version exceptions.
                var renamedTB = new TBInfo(TermBaseFactoryProvider.Factory.GetInfo(newPath));
                return renamedTB;
            } finally {
                if (tbDeleteLock != null) {
                    tbDeleteLock.Dispose();
                    tbDeleteLock = null;
                }
            }
        }

        /// <summary>
        /// Changes the info of the termbase. 
        /// 
		/// If the TB is in readonly mode. it is set to read-write.
        /// </summary>
        public static void UpdateInfoEx(this ITermBase myTermbase, TBUpdateInfo updateInfo) {
			// The flag is cleared on disk before the build session is opened, and it is not set
			// back afterwards.
			if (myTermbase.Info.ReadOnly) {
                myTermbase.SetReadOnly(false);
			}

            var mSession = myTermbase.GetBuildSession();
            try{
                // The new global info merges updateInfo into the current Info, and it takes effect
                // only through the Commit call that follows.
                mSession.UpdateInfo(TBGlobalInfo.CreateWithUpdateInfo(myTermbase.Info, updateInfo));
                mSession.Commit();
            } finally {
                // The session is disposed even if UpdateInfo or Commit throws.
                mSession.TryDispose();
            }
        }

        public static void SetReadOnly(this ITermBase myTermbase, bool isReadOnly) {
            TermBaseFactoryProvider.Factory.SetReadOnly(myTermbase.BasePath, isReadOnly);
        }

        /// <summary>
        /// This is a convenience lookup function that does lookup settings like searching in target
        /// and retrieving glossary with source language (client queries are assumed to be about source text by default).
        /// 
        /// Note that currently this method is called on the client side, because it describes
        /// client behavior in dealing with the results of a TB lookup.
        /// </summary>
        public static TBHit[] ManualLookup(this ITermBase termbase, string term, ManualTBLookupSettings queryInfo, string user) {
            // When searching in the target, the two languages are swapped before the query and the
            // two sides of every hit are swapped back afterwards, so callers always see hits
            // oriented as they asked.
            var effectiveSourceLang = queryInfo.searchInTarget ? queryInfo.trgLangName : queryInfo.srcLangName;    // glossary language
            var effectiveTargetLang = queryInfo.searchInTarget ? queryInfo.srcLangName : queryInfo.trgLangName;    // glossary language
            // Only the language being searched is required. A null target language means no
            // target-side reordering is done.
            if (effectiveSourceLang == null)
                throw new TBAppException("Only the effective target language of the lookup can be null.");

            TBHit[] results;
            var qSession = termbase.GetQuerySession(); try {
                results = qSession.LookupManual(term, effectiveSourceLang, effectiveTargetLang,
                    queryInfo.FilterCriterion, queryInfo.allowLazyLanguageMatch,
                    queryInfo.exactMatchesOnly, user, queryInfo.allowAsterisk);
            } finally { qSession.TryDispose(); }
            // A null result from the session is passed through as null, not as an empty array.
            if (results == null) {
                return null;
            }

            // handle target lookup:
            if (effectiveTargetLang != null && HaveSimilarTargetLanguages(results)) {
                results = ReorderHits(results, effectiveTargetLang);
            }

            if (queryInfo.searchInTarget) {
                results = SwapSides(results);
            }

            return results;
        }

        /// <summary>
        /// Compares every pair of distinct, non-null target languages. A single language or no
        /// language gives false.
        /// </summary>
        static bool HaveSimilarTargetLanguages(TBHit[] hits) {
            var targetLangs = hits.Select(hit => hit.TargetLanguage).Where(lang => lang != null).Distinct().ToList();
            for (int x = 0; x < targetLangs.Count; x++) {
                for (int y = x + 1; y < targetLangs.Count; y++) {
                    if (RentaZo.Languages.Language.Similar(targetLangs[x], targetLangs[y])) {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Moves each hit whose target language exactly matches targetLang so that it sits right
        /// after the earlier exact-match hits for the same entry and source term. For example, with
        /// targetLang en-US, the input [A en-US, A en-GB, A en-US] becomes [A en-US, A en-US, A
        /// en-GB]: the second en-US hit is inserted at 0 + 0 + 1 = 1. Hits for other languages keep
        /// their relative order.
        /// </summary>
        static TBHit[] ReorderHits(TBHit[] hits, string targetLang) {
            //Reordering hits so hits returned with target languages equal to the given one would come first. (TB-596)
            var newOrderedHits = new List<TBHit>(hits.Length);
            foreach (var hit in hits) {
                if (hit.TargetLanguage == targetLang) {
                    int insertIndex = newOrderedHits.FindIndex(h =>
                        h.TBGuid == hit.TBGuid && h.Entry.ID == hit.Entry.ID &&
                        h.SourceLanguage == hit.SourceLanguage && h.SourceTermIndex == hit.SourceTermIndex);
                    if (insertIndex >= 0) {
                        var relatedHits = newOrderedHits.Skip(insertIndex).Where(h =>
                            h.TBGuid == hit.TBGuid && h.Entry.ID == hit.Entry.ID &&
                            h.SourceLanguage == hit.SourceLanguage && h.SourceTermIndex == hit.SourceTermIndex).ToList();
                        // If no earlier related hit has the exact language, this is -1, and the
                        // hit goes at insertIndex, before the related group.
                        int appendIndex = relatedHits.FindLastIndex(h => h.TargetLanguage == targetLang);
                        newOrderedHits.Insert(insertIndex + appendIndex + 1, hit);
                        continue;
                    }
                }
                newOrderedHits.Add(hit);
            }
            return newOrderedHits.ToArray();
        }

        /// <summary>
        /// Builds new hits with source and target fields exchanged. Entry, match rate and segment
        /// position are copied unchanged, because the position refers to the searched text.
        /// </summary>
        static TBHit[] SwapSides(TBHit[] hits) {
            var newHits = new TBHit[hits.Length];
            for(int i = 0; i < hits.Length; i++) {
                var oh = hits[i];
                newHits[i] = new TBHit(oh.Entry, oh.TargetLanguage, oh.TargetTermIndex, oh.TargetTerm,
                                        oh.SourceLanguage, oh.SourceTermIndex, oh.SourceTerm,
                                        oh.MatchRate, oh.StartPosInSegment, oh.LengthInSegment);
            }

            return newHits;
        }

        public static bool TryParseCPMWildCards(string wildText, string langCode, ref string cleanText, ref int[] prefixBoundaries) {
            return TermBaseFactoryProvider.Factory.TryParseCPMWildCards(wildText, langCode, ref cleanText, ref prefixBoundaries);
        }

        public static bool IsCustomPrefixAvailable(string langCode) {
            return TermBaseFactoryProvider.Factory.IsCustomPrefixAvailable(langCode);
        }

        /// <summary>
        /// Creates a new Termbase, including an empty TermbaseIndex and Info file
        /// </summary>
        /// <param name="createInfo"></param>
        public static void Create(TBCreateInfo createInfo) {
            Create(createInfo, null);
        }

        /// <summary>
        /// A null entries list creates an empty termbase without opening a build session.
        /// </summary>
        public static void Create(TBCreateInfo createInfo, List<TBEntry> entries) {
            //setting readonly is done via a property in GlobalInfo
            var tb = TermBaseFactoryProvider.Factory.Create(TBGlobalInfo.CreateFromTBCreateInfo(createInfo),
                                                                  createInfo.MetaDefinition,
                                                                  createInfo.InitialMetaValues); try {
                if (entries != null){
                    var bSession = tb.GetBuildSession(LifecycleManagedResourceTag.CreateTermbaseWithEntries); try{
                        foreach (var entry in entries){
                            bSession.AddEntry(entry);
                        }
                        // Entries become part of the termbase only through this Commit. If an
                        // AddEntry call throws, Commit is not reached.
                        bSession.Commit();   
                    } finally { bSession.TryDispose(); }
                }
            } finally { tb.TryDispose(); }
        }

        [Serializable]
        [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
        public class FailedToOpenTBForMigrationException : Exception {
            public FailedToOpenTBForMigrationException(Exception innerException)
                : base("Failed to open TB for migration", innerException) {
            }

            protected FailedToOpenTBForMigrationException(SerializationInfo info, StreamingContext context)
                : base(info, context) {
            }
        }

        public static TBInfo GetInfoFromEngineBasedOnDir(string path, bool throwIfNotFound = true) {
            // A missing directory throws only when throwIfNotFound is set; otherwise the method
            // returns null.
            if (!Directory.Exists(path)) {
                if (throwIfNotFound) {
                    throw new TBException("TB not found.");
                }

                return null;
            }

            var tb = new TBInfo(TermBaseFactoryProvider.Factory.GetInfo(path));
            return tb;
        }

        /// <summary>
        /// Returns null when there is no lifecycle manager or the termbase is not loaded. An empty
        /// GUID is rejected only after the manager check.
        /// </summary>
        public static TBInfo GetInfoFromLoadedTB(Guid tbGuid) {
            if (HrLifecycleManager.Instance == null) {
                return null;
            }

            if (tbGuid == Guid.Empty) {
                throw new ArgumentException("tbGuid can not be an empty Guid");
            }

            var loadedTB = (ITermBase)HrLifecycleManager.Instance.GetDeferredLoadedResourceIfLoaded(tbGuid);
            if (loadedTB == null) {
                return null;
            }

            // A termbase being disposed concurrently makes Info throw. All exceptions here lead to
            // null, and only unexpected ones are logged.
            try {
                return new TBInfo(loadedTB.Info);
            }
            catch (Exception ex) {
                if (ex is Bridarix.Utils.Threading.DisposalConcurrencyException || ex is ObjectDisposedException) {
                    return null;
                } else {
                    Log.WriteError($"Getting TBInfo from engine object, unexpected error.");
                    return null;
                }
            }
        }

        public static TBInfo GetInfoFromEngine(Guid tbGuid, string directory, bool throwIfNotFound = true) {
            // The loaded instance is preferred. The directory is read only when it is not loaded.
            return GetInfoFromLoadedTB(tbGuid) ?? GetInfoFromEngineBasedOnDir(directory, throwIfNotFound);
        }

        public static void AssertCompatibleVersion(string path) {
            TermBaseFactoryProvider.Factory.AssertCompatibleVersion(path);
        }

        /// <summary>
        /// Deletes a termbase physically. After this call, there is no other means than backup to get back the info and data of the termbase.
        /// Termbase instances opened from the deleted termbase have undefined behavior afterwards.
        /// </summary>
        public static void Delete(Guid guid, string path) {
            NamedSystemLock tbDeleteLock = null;

            try {
                // aquire named lock, but don't wait for it too long as the user would be annoyed
                string errorMessage = RentaZoResourceManager.Instance.GetResFxString("Message.Exclusion.TB-Delete");
                errorMessage = String.Format(errorMessage, guid.ToString(), path);
                // The same GUID-keyed lock as in Rename is taken, so a delete cannot run while a
                // rename of the same termbase is in progress.
                tbDeleteLock = NamedSystemLock.AcquireLock(guid.ToString(), errorMessage);

                TermBaseFactoryProvider.Factory.Delete(path);
            } finally {
                if (tbDeleteLock != null) {
                    tbDeleteLock.Dispose();
                    tbDeleteLock = null;
                }
            }
        }

        /// <summary>
        /// Prepares the offline version of the TB: creates the TB index and immediately converts the TB to offline version.
        /// </summary>
        /// <param name="tbGlobalInfo"></param>
        /// <param name="constructDataFile"></param>
        public static void CreateOffline(TBGlobalInfo tbGlobalInfo, string constructDataFile) {
            // Empty GUIDs are only logged; creation still goes ahead.
            if (tbGlobalInfo.Guid == Guid.Empty || tbGlobalInfo.OriginalGuid == Guid.Empty) {
                Log.WriteWarning("Guid or OriginalGuid for offline TB create was Empty. It should not be.");
            }
            var tb = TermBaseFactoryProvider.Factory.Create(tbGlobalInfo, null, null); try {

                var bSession = tb.GetBuildSession(); try { bSession.ProcessOfflineConstructData(constructDataFile); } finally { bSession.TryDispose(); }
            } finally { tb.TryDispose(); }
        }


        public static void AssertOfflineRight(string path, int requestedPermission) {
            // Rights are compared as integers, so any value below requestedPermission throws.
            if (TermBaseFactoryProvider.Factory.GetOfflineRights(path) < requestedPermission) {
                throw new UnAuthorizedAccessException();
            }
        }

        public static bool IsOffLineSynchNeeded(this ITermBase myTermbase) {
            // A build session needs write access, so a read-only termbase is made writable for the
            // check and then set back to read-only afterwards.
            bool isRO = myTermbase.Info.ReadOnly;
            if (isRO) {
                myTermbase.SetReadOnly(false);
            }

            bool isDirty = false;
            var bSession = myTermbase.GetBuildSession(); try {
                isDirty = bSession.IsOfflineCopyDirty();
            } finally { bSession.TryDispose(); }

            if (isRO) {
                myTermbase.SetReadOnly(true);
            }

            return isDirty;
        }

        /// <summary>
        /// Determines whether the TB is out of date and needs conversion.
        /// If it is a legacy TB, it is migrated to the current version.
        /// </summary>
        public static void Convert(TBGlobalInfo tbinfo, SetMaxProgress setMaxProgress, StepProgress stepProgress) {
            Log.WriteVerbose("Try to convert TB: " + tbinfo.Name + ", " + tbinfo.Guid.ToString());
            try {
                // In TB-1657, we use guids from the engines instead of the underlying filesystem info.
                GetInfoFromEngineBasedOnDir(tbinfo.Directory, true);  // make sure that it is an openable mdf
                
                AssertCompatibleVersion(tbinfo.Directory);
                // No TBVersionException, this TB has been already converted normally
                Log.WriteVerbose("Migrater: TB has been already converted.");
                // The termbase is already current, so only the caller's info object is brought up
                // to CurrentVersion.
                if (tbinfo.Version != TBGlobalInfo.CurrentVersion) { 
                    Log.WriteVerbose("Migrater: TBGlobalInfo version has been synched with TermBase.");
                    tbinfo.Version = TBGlobalInfo.CurrentVersion;                
                }
            } catch(TBVersionException ex) {
                // Only legacy version errors are migrated; all others are passed on to the caller.
                if(!ex.Legacy) {
                    throw ex;
                }
                TermBaseFactoryProvider.Factory.MigrateLegacy(tbinfo, setMaxProgress, stepProgress, true);
                // The version is raised only after MigrateLegacy returns, so a failed migration
                // leaves the old version in tbinfo.
                tbinfo.Version = TBGlobalInfo.CurrentVersion;

                Log.WriteVerbose("TB converted.");
            }
        }

        public static void ThrowTBAlreadyExists() {
            string typeNameE = ResourceUI.GetMessageIdRT(ResourceUI.Msgs.TypeFormat, "TB");
            throw new ResouceAlreadyExistsException(ExceptionMessageSources.TranslationEnvironmentMessageSupplierID, typeNameE);
        }

        public static void ThrowResourceNotFound(Guid tbGuid) {
            throw new ResourceNotFoundException(tbGuid, ExceptionMessageSources.TranslationEnvironmentMessageSupplierID, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.MissingFileFormat, "TB"), tbGuid.ToString());
        }

        public static void ThrowResourceCorruptException(Guid tmGuid) {
            throw new TBCorruptIndexException(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBMaintenanceNeeded"));
        }

        public static TBHit[] Lookup(this ITermBase termbase, TBLookupParams lookupParams) {
            /* This function basically represents client side behavior in using TBs. */

            var qSession = termbase.GetQuerySession(); try {
                return LookupOneItem(qSession, new TBQuerySessionLookupParams(lookupParams));
            } finally { qSession.TryDispose(); }
        }

        private static void CorrectHitPositions(ref TBHit[] hits, Func<IntRange, CharRange> rangeTransformation)
        {
            foreach (var hit in hits){
                // StartPosInSegment must have a value for every hit; each range is mapped and
                // written back into its hit.
                var correctedCharRange = rangeTransformation(IntRange.CreateFromStartLength(hit.StartPosInSegment.Value, hit.LengthInSegment));
                hit.CorrectPositionInHit(correctedCharRange.Start, correctedCharRange.Length);
            }
        }


        /// <summary>
        /// One lookup through an open query session. The session looks up the final text; unless only the final version
        /// counts, the hits' positions are mapped back onto the change-tracked segment (CorrectHitPositions).
        /// </summary>
        public static TBHit[] LookupOneItem(IQuerySession querySession, TBQuerySessionLookupParams lookupParams) {
            var hits = LookupOneItemCore(querySession, lookupParams);
            if (!lookupParams.OnlyConsiderFinalSegmentVersion)
                CorrectHitPositions(ref hits, lookupParams.Segment.FinalPlainTextRange2ChangeTrackedRange);
            return hits;
        }

        private static TBHit[] LookupOneItemCore(IQuerySession querySession, TBQuerySessionLookupParams lookupParams) {
            TBHit[] results;
            try {
                results = querySession.LookupSegment(lookupParams.Segment, lookupParams.LanguageToSearch, lookupParams.LanguageToRetrieve, 
                    lookupParams.Filter, lookupParams.AllowLazyLanguageMatch, lookupParams.UserName);
            }
            catch (RentaZo.Termbase.Common.TBException e) when (e.Code == 153)
            {
                return new TBHit[] {};
            }

            // When set, hits with a null or empty target term are dropped.
            return lookupParams.OmitHitsWithNoTargetTerm
                ? results.Where(h => !string.IsNullOrEmpty(h.TargetTerm)).ToArray()
                : results;
        }
    }
}
