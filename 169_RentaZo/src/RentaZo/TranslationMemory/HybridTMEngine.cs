/*
 * Implements ITMEngine by combining two engines taken from TMEngineCollection, the old TM engine
 * and NGTM. Writes such as add, update, delete, rename, create, meta scheme and temporary-TM
 * changes go to both engines, one after the other. Single-entry reads and concordance use the old
 * engine only. Single and batch lookups query NGTM first when NGTM is enabled and the query is not
 * reverse. The old engine is then asked only when the NGTM result is not good enough; that query
 * skips the NGTM entries and uses a reduced hit limit, and the two hit lists are merged.
 * isNGTMEnabled decides whether NGTM is consulted for lookups, meta scheme reads, applicability
 * checks and temporary-TM hits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using NGTM.Exceptions;
using Bridarix.Utils;
using System.Diagnostics;
using RentaZo.Common.Diagnostics;
using RentaZo.TMEngineWrapper;
using static RentaZo.TranslationMemory.TemporaryTM;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory
{
    public partial class HybridTMEngine : ITMEngine
    {
        /// <summary>
        /// Fixed at construction. It gates NGTM reads only; write methods call both engines
        /// whatever its value.
        /// </summary>
        bool isNGTMEnabled;

        public HybridTMEngine(bool isNGTMEnabled)
        {
            this.isNGTMEnabled = isNGTMEnabled;
        }

        /// <summary>
        /// The old engine writes first. An exception there means NGTM is never called for this
        /// entry.
        /// </summary>
        public void AddEntryByModifSession(RentaZo.TMEngineWrapper.TranslationMemory translationMemory, TMEntry tmEntry, bool offline)
        {
            TMEngineCollection.GetTMEngine(TMEngineType.OldTM).AddEntryByModifSession(translationMemory, tmEntry, offline);
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).AddEntryByModifSession(translationMemory, tmEntry, offline);
        }

        public TMStorageResult AddEntryByBuildSession(BuildSession buildSession, TMEntry tmEntry, TMStorageBehavior storageBehavior)
        {
            TMEngineCollection.GetTMEngine(TMEngineType.OldTM).AddEntryByBuildSession(buildSession, tmEntry, storageBehavior);
            // The old engine's storage result is discarded; callers see only the NGTM outcome.
            return TMEngineCollection.GetTMEngine(TMEngineType.NGTM).AddEntryByBuildSession(buildSession, tmEntry, storageBehavior);
        }

        public Guid Create(TMCreateInfo createInfo)
        {
            // NGTM is created first and its return value dropped. The GUID handed back is the one
            // from the old engine.
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).Create(createInfo);
            return TMEngineCollection.GetTMEngine(TMEngineType.OldTM).Create(createInfo);
        }

        public void Delete(Guid guid, string directory, bool deleteOldTMFiles)
        {
            TMEngineCollection.GetTMEngine(TMEngineType.OldTM).Delete(guid, directory, deleteOldTMFiles);
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).Delete(guid, directory, deleteOldTMFiles);
        }

        public TMInfo Rename(Guid guid, string currentDirectory, string newName)
        {
            // Both engines are renamed, but the returned TMInfo is the old engine's.
            var info = TMEngineCollection.GetTMEngine(TMEngineType.OldTM).Rename(guid, currentDirectory, newName);
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).Rename(guid, currentDirectory, newName);
            return info;
        }

        public RentaZo.TMEngineWrapper.TranslationMemory Open(string tmDirectory, bool IsRepairNeeded)
        {
            try
            {
                // A failed NGTM open must not block the TM. NGTMWrapperException is logged and
                // swallowed, so the old engine still opens; other exception types still propagate.
                TMEngineCollection.GetTMEngine(TMEngineType.NGTM).Open(tmDirectory, IsRepairNeeded);
            }
            catch (NGTMWrapperException exc)
            {
                Log.WriteError(exc.Message, exc);
            }
            return TMEngineCollection.GetTMEngine(TMEngineType.OldTM).Open(tmDirectory, IsRepairNeeded);
        }

        public TMEntry GetEntry(RentaZo.TMEngineWrapper.TranslationMemory translationMemory, int key)
        {
            // Reads come only from the old engine, even when NGTM is enabled.
            return TMEngineCollection.GetTMEngine(TMEngineType.OldTM).GetEntry(translationMemory, key);
        }

        public void UpdateEntry(RentaZo.TMEngineWrapper.TranslationMemory translationMemory, TMEntry entry, bool offline)
        {
            TMEngineCollection.GetTMEngine(TMEngineType.OldTM).UpdateEntry(translationMemory, entry, offline);
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).UpdateEntry(translationMemory, entry, offline);

        }

        public void DeleteEntry(RentaZo.TMEngineWrapper.TranslationMemory translationMemory, int key)
        {
            TMEngineCollection.GetTMEngine(TMEngineType.OldTM).DeleteEntry(translationMemory, key);
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).DeleteEntry(translationMemory, key);

        }

        /// <summary>
        /// Overrides the query info for old TM to take into account the results from NGTM.
        /// 
        /// Example: with bestOnly and ngtmHit with 80% match, then set
        /// queryInfo.MatchThreshold to 80% so that querying the old TM will return only 
        /// hits with more than 80% match and so they have a chance to win against the NGTM hits.
        /// 
        /// </summary>
        /// <param name="ngtmHits"></param>
        /// <param name="queryInfo"></param>
        /// <param name="bestOnly"></param>
        private void OverrideQueryInfoForOldTM(TMHit[] ngtmHits, ref TMQueryInfo queryInfo, bool bestOnly)
        {
            // With null or no NGTM hits, queryInfo is left exactly as it was.
            if (ngtmHits != null && ngtmHits.Length > 0)
            {
                // Replaces any ignore list already in queryInfo with the keys of all NGTM hits, so
                // the old engine does not return the same entries again.
                queryInfo.EntryIDsToIgnore = new uint[ngtmHits.Length];
                for (int i = 0; i < ngtmHits.Length; i++)
                    queryInfo.EntryIDsToIgnore[i] = (uint)ngtmHits[i].GetEntry().Key;

                // Shrinks the limit by the number of NGTM hits, clamped at zero. For example,
                // HitLimit 5 with 2 NGTM hits gives 3, and HitLimit 2 with 3 hits gives 0.
                if (queryInfo.HitLimit > queryInfo.EntryIDsToIgnore.Length)
                    queryInfo.HitLimit -= (ushort)queryInfo.EntryIDsToIgnore.Length;
                else
                    queryInfo.HitLimit = 0;

                if (bestOnly)
                    queryInfo.MatchThreshold = (byte)ngtmHits[0].MatchRate;
            }
        }

        private bool IsOldTMLookupNeeded(TMHit[] ngtmHits, bool bestOnly)
        {
            //Old TM only needs to be queried if no match was found in NGTM, or the best match is below 95%, or if we want all matches.
            return !bestOnly || ngtmHits == null || ngtmHits.Length == 0 || ngtmHits[0].MatchRate < 95;
        }

        /// <summary>
        /// Merges the two engines' hits. With bestOnly, one side's whole array wins; otherwise both
        /// are combined and sorted by rate. The result is never null.
        /// </summary>
        private TMHit[] ConcatenateHits(TMHit[] ngtmHits, TMHit[] oldHits, bool bestOnly)
        {
            TMHit[] hits = null;

            var ngtmResults = ngtmHits != null && ngtmHits.Length > 0;
            var oldTmResults = oldHits != null && oldHits.Length > 0;

            if (ngtmResults && oldTmResults)
            {
                if (bestOnly)
                {
                    // Compares only the first hit of each side. A tie goes to NGTM: NGTM 90
                    // against old 90 returns the NGTM hits, while NGTM 90 against old 92 returns
                    // the old hits.
                    if (ngtmHits[0].MatchRate < oldHits[0].MatchRate) return oldHits;
                    else return ngtmHits;
                }
                else
                {
                    hits = new TMHit[ngtmHits.Length + oldHits.Length];
                    ngtmHits.CopyTo(hits, 0);
                    oldHits.CopyTo(hits, ngtmHits.Length);
                    // Sorted descending by match rate, so the best hit comes first in the merged
                    // list.
                    hits = hits.OrderByDescending(h => h.MatchRate).ToArray();
                }
            }
            else
            {
                // With only one side populated, that array is returned as it is, with no sorting
                // or copying. With neither, an empty array is returned.
                if (ngtmResults) hits = ngtmHits;
                else if (oldTmResults) hits = oldHits;
                else hits = new TMHit[] { };
            }

            return hits;
        }

        public RentaZo.TranslationMemory.Common.TMHit[] Lookup(RentaZo.TMEngineWrapper.TranslationMemory translationMemory, IQuerySession querySession, TMQueryInfo queryInfo, ServerLookupParams lookupParams, out LookupSourceInfo sourceInfo)
        {
            // Reverse lookups always run on the old engine alone, even with NGTM enabled. The
            // chosen type is written into queryInfo and travels to both engine calls.
            queryInfo.TMEngineType = isNGTMEnabled && !queryInfo.ReverseLookup ? TMEngineType.HybridTM : TMEngineType.OldTM;

            TMHit[] ngtmHits = null;
            // Gives sourceInfo a value on every path. Each engine lookup overwrites it, so it
            // describes the last engine queried.
            sourceInfo = new LookupSourceInfo(null, translationMemory.Name);

            if (queryInfo.TMEngineType == TMEngineType.HybridTM)
                ngtmHits = TMEngineCollection.GetTMEngine(TMEngineType.NGTM).Lookup(translationMemory, querySession, queryInfo, lookupParams, out sourceInfo);

            // The old engine runs when NGTM was not used, or when NGTM was used but its hits do
            // not meet the 95 threshold for bestOnly.
            if (queryInfo.TMEngineType != TMEngineType.HybridTM || IsOldTMLookupNeeded(ngtmHits, lookupParams.BestOnly))
            {
                //Override query info with the results from the NGTM lookup, so that we don't increase a lot the results from old TM, and tell the TM engine which entries it can ignore.
                if (queryInfo.TMEngineType == TMEngineType.HybridTM)
                    OverrideQueryInfoForOldTM(ngtmHits, ref queryInfo, lookupParams.BestOnly);

                TMHit[] tmHits = TMEngineCollection.GetTMEngine(TMEngineType.OldTM).Lookup(translationMemory, querySession, queryInfo, lookupParams, out sourceInfo);

                // In old-only mode ngtmHits is null, so this returns the old hits, or an empty
                // array when there are none.
                var hits = ConcatenateHits(ngtmHits, tmHits, lookupParams.BestOnly);

                return hits;
            }

            // Reached only in hybrid mode with bestOnly and a top NGTM hit of at least 95; the old
            // engine is never touched.
            return ngtmHits;            
        }

        /// <summary>
        /// Batch lookup impl
        /// </summary>
        /// <param name="allHits"></param>
        /// <param name="lookupItemsLength"></param>
        /// <param name="segments">func (lookupItemIndex, lookupItem) { return lookupItem.Segment. }</param>
        /// <param name="precedingSegments">func (lookupItemIndex, lookupItem) { return lookupItem.PrecedingSegment. }</param>
        /// <param name="followingSegments">func (lookupItemIndex, lookupItem) { return lookupItem.FollowingSegment. }</param>
        /// <param name="querySession"></param>
        /// <param name="bestOnly"></param>
        /// <param name="queryInfo"></param>
        /// <param name="guid"></param>
        /// <param name="tmName"></param>
        /// <param name="lookupTimes"></param>
        /// <param name="tmIndex"></param>
        /// <param name="registerMeasurement"></param>
        private void BatchLookupImpl(TMHit[,][] allHits, int lookupItemsLength,
            Func<int, Segment> segments, Func<int, Segment> precedingSegments, Func<int, Segment> followingSegments, Func<int, string> contextIds,
            IQuerySession querySession, bool bestOnly, TMQueryInfo queryInfo, Guid guid, string tmName, List<TimeSpan> lookupTimes, int tmIndex, bool registerMeasurement)
        {
            // Stopwatches exist only when registerMeasurement is set. The overall watch also needs
            // a lookupTimes list and covers the NGTM batch as well as every old-engine item.
            Stopwatch lookupLibraryWatch = null, itemWatch = null;
            if (registerMeasurement)
            {
                if (lookupTimes != null)
                    lookupLibraryWatch = Stopwatch.StartNew();
                itemWatch = Stopwatch.StartNew();
            }
            long measurementBaseElapsed = 0;
            DiagnosticManagerBatchScope <TMBatchLookupDiagnosticResult, TMBatchLookupDiagnosticScopeItem >.Scope<TMBatchLookupDiagnosticResult, TMBatchLookupDiagnosticScopeItem> currentScope = null;

            queryInfo.TMEngineType = isNGTMEnabled && !queryInfo.ReverseLookup ? TMEngineType.HybridTM : TMEngineType.OldTM;

            // NGTM fills allHits[tmIndex, i] for the whole batch first. It is passed false for
            // measurement so that timing is recorded only by this method.
            if (queryInfo.TMEngineType == TMEngineType.HybridTM)
            {
                var engine = TMEngineCollection.GetTMEngine(TMEngineType.NGTM) as NGTMEngine;

                engine.BatchLookupImpl(allHits, lookupItemsLength, segments, precedingSegments, followingSegments, contextIds, querySession, bestOnly, queryInfo, guid, tmName, lookupTimes, tmIndex, false);
            }

            //measurement result for the NGTM part
            if (registerMeasurement)
            {
                itemWatch.Stop();
                // The NGTM batch time is spread evenly over the items by integer division. For
                // example, 300 ms for 4 items adds 75 ms to each item's figure. An empty batch
                // gets 0, which avoids dividing by zero.
                measurementBaseElapsed = lookupItemsLength == 0 ? 0 : itemWatch.ElapsedMilliseconds / lookupItemsLength;
                currentScope = DiagnosticManagerBatchScope<TMBatchLookupDiagnosticResult, TMBatchLookupDiagnosticScopeItem>.Current;
            }

            // These are the values each item's override starts from; they are captured after the
            // NGTM batch call.
            var queryHitLimit = queryInfo.HitLimit;
            var queryMatchThreshold = queryInfo.MatchThreshold;
            var queryEntryIDsToIgnore = queryInfo.EntryIDsToIgnore;
            // The old engine is driven item by item through BatchLookupOneItem, so each item can
            // get its own ignore list and limits.
            var baseEngine = TMEngineCollection.GetTMEngine(TMEngineType.OldTM) as OldTMEngine;

            for (int i = 0; i < lookupItemsLength; i++)
            {
                if (registerMeasurement)
                    itemWatch.Restart();

                // In hybrid mode this is what NGTM stored for item i. In old-only mode it is
                // whatever the slot already held when the method was called.
                var ngtmHits = allHits[tmIndex, i];

                if (queryInfo.TMEngineType != TMEngineType.HybridTM || IsOldTMLookupNeeded(ngtmHits, bestOnly))
                {
                    //Override query info with the results from the NGTM lookup, so that we don't increase a lot the results from old TM, and tell the TM engine which entries it can ignore.
                    if (queryInfo.TMEngineType == TMEngineType.HybridTM)
                        OverrideQueryInfoForOldTM(ngtmHits, ref queryInfo, bestOnly);

                    // The item index i is passed on, and measurement is off so that the old engine
                    // does not register a second result for the same item.
                    var tmHits = baseEngine.BatchLookupOneItem(querySession, queryInfo, 
                        segments(i), precedingSegments(i), followingSegments(i), contextIds(i),
                        bestOnly, guid, tmName, i, false);
                    // If the old engine finds nothing, the slot keeps the NGTM hits unchanged.
                    // ConcatenateHits is applied only when there is something to merge.
                    if (tmHits != null && tmHits.Length > 0)
                    {
                        allHits[tmIndex, i] = ConcatenateHits(ngtmHits, tmHits, bestOnly); //Call our PRIVATE helper method to concatenate the results from NGTM and Old TM
                    }

                }

                //restore query info
                queryInfo.HitLimit = queryHitLimit;
                // OverrideQueryInfoForOldTM changes the shared queryInfo, so the limit,
                // threshold and ignore list are restored before the next item.
                queryInfo.MatchThreshold = queryMatchThreshold;
                queryInfo.EntryIDsToIgnore = queryEntryIDsToIgnore;

                //measurement result for one batch lookup item
                if (registerMeasurement)
                {
                    itemWatch.Stop();
                    // A null slot counts as zero hits.
                    var tmHitsCount = allHits[tmIndex, i] == null ? 0 : allHits[tmIndex, i].Length;
                    // A result is registered only inside an active diagnostic batch scope.
                    // ScopeItems is indexed by item position, and the time is the item's NGTM
                    // share plus its own old-engine time.
                    if (currentScope != null)
                    {
                        currentScope.DiagnosticManager.RegisterMeasurementResult(new TMBatchLookupDiagnosticResult(currentScope.ScopeItems[i], guid, tmName, 
                            tmHitsCount, measurementBaseElapsed + itemWatch.ElapsedMilliseconds));
                    }
                }

            }

            // Appends the whole batch duration, NGTM part included, once per call.
            if (registerMeasurement && lookupTimes != null)
            {
                lookupLibraryWatch.Stop();
                lookupTimes.Add(lookupLibraryWatch.Elapsed);
            }
        }

        /// <summary>
        /// Adapts the item array to the index-based delegates. No lookupTimes list is passed, so
        /// only per-item diagnostics can be recorded.
        /// </summary>
        public void BatchLookup(TMHit[,][] allHits, BatchLookupBestItem[] lookupItems, IQuerySession querySession, bool bestOnly, TMQueryInfo queryInfo, System.Guid guid, string tmName, int tmIndex, bool registerMeasurement)
        {
            BatchLookupImpl(allHits, lookupItems.Length, 
                i => lookupItems[i].Segment, //segments
                i => lookupItems[i].PrecedingSegment, 
                i => lookupItems[i].FollowingSegment,
                i => lookupItems[i].ContextId,
                querySession, bestOnly, 
                queryInfo, guid, tmName, null, tmIndex, registerMeasurement);
        }

        public void BatchLookup(TMHit[,][] allHits, Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIds, IQuerySession querySession, bool bestOnly, TMQueryInfo queryInfo, System.Guid guid, string tmName, List<TimeSpan> lookupTimes, int tmIndex, bool registerMeasurement)
        {
            // The arrays are read in parallel by index. segments.Length sets the count, so the
            // other arrays must be at least that long.
            BatchLookupImpl(allHits, segments.Length, 
                i => segments[i],
                i => precedingSegments[i], 
                i => followingSegments[i],
                i => contextIds[i],
                querySession, bestOnly, queryInfo,
                guid, tmName, lookupTimes, tmIndex, registerMeasurement);
        }

        public void UpdateInfo(string directory, TMUpdateInfo updateInfo)
        {
            // Both engines get the same update, old first.
            TMEngineCollection.GetTMEngine(TMEngineType.OldTM).UpdateInfo(directory, updateInfo);
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).UpdateInfo(directory, updateInfo);
        }

        public TMMetaScheme GetMetaScheme(string tmDirectory)
        {
            // With NGTM disabled, only the old scheme is read. With it enabled, the NGTM scheme
            // wins, and any exception there, of whatever type, falls back to the old engine.
            if (!isNGTMEnabled)
            {
                return TMEngineCollection.GetTMEngine(TMEngineType.OldTM).GetMetaScheme(tmDirectory);
            }
            try
            {
                return TMEngineCollection.GetTMEngine(TMEngineType.NGTM).GetMetaScheme(tmDirectory);
            }
            catch (Exception)
            {
                return TMEngineCollection.GetTMEngine(TMEngineType.OldTM).GetMetaScheme(tmDirectory);
            }
        }

        public void SetMetaScheme(string tmDirectory, TMMetaScheme newscheme)
        {
            // Written to both engines whatever isNGTMEnabled is, NGTM first.
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).SetMetaScheme(tmDirectory, newscheme);
            TMEngineCollection.GetTMEngine(TMEngineType.OldTM).SetMetaScheme(tmDirectory, newscheme);
        }

        public ConcordanceResult ConcordanceEx(RentaZo.TMEngineWrapper.TranslationMemory translationMemory, string[] texts, ConcordanceSettings settings, bool reverseLookup, TMSettingsFilter tmSettings)
        {
            // Concordance search is served by the old engine alone.
            return TMEngineCollection.GetTMEngine(TMEngineType.OldTM).ConcordanceEx(translationMemory, texts, settings, reverseLookup, tmSettings);
        }

        public void StoreOfflineChanges(RentaZo.TMEngineWrapper.TranslationMemory tm, List<TMEntry> newEntries, List<TMEntry> changedEntries)
        {
            // Offline changes are stored in both engines, old first.
            TMEngineCollection.GetTMEngine(TMEngineType.OldTM).StoreOfflineChanges(tm, newEntries, changedEntries);
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).StoreOfflineChanges(tm, newEntries, changedEntries);
        }

        public bool AreFiltersApplicable(string tmDirectory, List<TMFilter> fList)
        {
            // The old check always runs. When NGTM is enabled its result is discarded and the NGTM
            // answer is returned instead.
            var result = TMEngineCollection.GetTMEngine(TMEngineType.OldTM).AreFiltersApplicable(tmDirectory, fList);

            if (!isNGTMEnabled)
                return result;

            return TMEngineCollection.GetTMEngine(TMEngineType.NGTM).AreFiltersApplicable(tmDirectory, fList);
        }

        public bool ArePropertiesApplicable(string tmDirectory, TMEntryMetadata metadata)
        {
            // Same rule as AreFiltersApplicable: the old result counts only when NGTM is disabled.
            var result = TMEngineCollection.GetTMEngine(TMEngineType.OldTM).ArePropertiesApplicable(tmDirectory, metadata);

            if (!isNGTMEnabled)
                return result;

            return TMEngineCollection.GetTMEngine(TMEngineType.NGTM).ArePropertiesApplicable(tmDirectory, metadata);
        }

        public void CreateTemporaryTM(Guid guid, LanguagePair languagePair, bool fragments, TMITagStrictness iTagStrictness)
        {
             // Both engines get a temporary TM under the same GUID, so later adds and lookups can
             // use either one.
             TMEngineCollection.GetTMEngine(TMEngineType.OldTM).CreateTemporaryTM(guid, languagePair, fragments, iTagStrictness);
             TMEngineCollection.GetTMEngine(TMEngineType.NGTM).CreateTemporaryTM(guid, languagePair, fragments, iTagStrictness);
       
        }

        public TemporaryMemoryHit GetBestHitFromTemporaryTM(TMEngineType tmEngineType, Guid guid, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment)
        {
            // A score of 0 means no hit. This starting value makes the old engine the answer when
            // NGTM is disabled.
            var result = new TemporaryMemoryHit(0, false);

            if(isNGTMEnabled)
                result = TMEngineCollection.GetTMEngine(TMEngineType.NGTM).GetBestHitFromTemporaryTM(tmEngineType, guid, segment, contextId, precedingSegment, followingSegment);
            
            // Falls back to the old temporary TM whenever NGTM gave no hit. For example, an NGTM
            // score of 0 sends the query to the old engine, while any other score is returned as
            // it is.
            if (result.Score == 0)
                return TMEngineCollection.GetTMEngine(TMEngineType.OldTM).GetBestHitFromTemporaryTM(tmEngineType, guid, segment, contextId, precedingSegment, followingSegment);
            else
                return result;

        }

        public void AddEntryToTemporaryTM(Guid guid, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment)
        {
            // Added to both temporary TMs so that either engine can answer
            // GetBestHitFromTemporaryTM.
            TMEngineCollection.GetTMEngine(TMEngineType.OldTM).AddEntryToTemporaryTM(guid, segment, contextId, precedingSegment, followingSegment);
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).AddEntryToTemporaryTM(guid, segment, contextId, precedingSegment, followingSegment);        
        }

        public void DeleteTemporaryTM(Guid guid)
        {
            TMEngineCollection.GetTMEngine(TMEngineType.OldTM).DeleteTemporaryTM(guid);
            TMEngineCollection.GetTMEngine(TMEngineType.NGTM).DeleteTemporaryTM(guid);        
        }
    }
}
