using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using NGTM.Exceptions;
using static RentaZo.TranslationMemory.TemporaryTM;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory
{
    using TranslationMemory = RentaZo.TMEngineWrapper.TranslationMemory;

    /// <summary>
    /// The members of the current ITMEngine (ITMEngine.Current.cs) that HybridTMEngine.cs, written on the
    /// older interface, lacks. They follow the hybrid's own rule: changes go to both engines, reads,
    /// browsing and sessions come from the old engine, lookups ask the new engine first.
    /// </summary>
    public partial class HybridTMEngine
    {
        private static ITMEngine OldEngine => TMEngineCollection.GetTMEngine(TMEngineType.OldTM);
        private static ITMEngine NewEngine => TMEngineCollection.GetTMEngine(TMEngineType.NGTM);

        public void AddEntryByModifSession(string tmName, TranslationMemory translationMemory, TMEntry tmEntry, bool offline)
        {
            OldEngine.AddEntryByModifSession(tmName, translationMemory, tmEntry, offline);
            NewEngine.AddEntryByModifSession(tmName, translationMemory, tmEntry, offline);
        }

        public void AddEntry(string tmName, TMEntry tmEntry, bool isImportMode)
        {
            // The old engine takes entries of a stored memory only through its sessions
            // (AddEntryByModifSession), so a name-addressed entry goes to the new engine.
            NewEngine.AddEntry(tmName, tmEntry, isImportMode);
        }

        [Obsolete("OldTMEngine is no longer supported, use the NGTMEngine variant of AddEntry instead.")]
        public void AddEntry(Guid tmGuid, TMEntry tmEntry)
        {
            // A guid-addressed entry goes to a temporary memory, which both engines keep.
            OldEngine.AddEntryToTemporaryTM(tmGuid, tmEntry.SourceSegment, tmEntry.ContextID, tmEntry.PrecedingSegment, tmEntry.FollowingSegment);
            NewEngine.AddEntryToTemporaryTM(tmGuid, tmEntry.SourceSegment, tmEntry.ContextID, tmEntry.PrecedingSegment, tmEntry.FollowingSegment);
        }

        public Guid CreateWithGuid(TMCreateInfo createInfo, Guid newGuid, TMITagStrictness tagStrictness = TMITagStrictness.PlaceholderIf, bool isTemporary = false)
        {
            // The old engine creates a stored memory only with a guid of its own (Create); with a
            // given guid it keeps temporary memories only.
            if (isTemporary)
                OldEngine.CreateWithGuid(createInfo, newGuid, tagStrictness, true);
            return NewEngine.CreateWithGuid(createInfo, newGuid, tagStrictness, isTemporary);
        }

        public void Delete(Guid guid, string directory, bool deleteOldTMFiles, bool isTemporary = false)
        {
            OldEngine.Delete(guid, directory, deleteOldTMFiles, isTemporary);
            NewEngine.Delete(guid, directory, deleteOldTMFiles, isTemporary);
        }

        public TemporaryMemoryHit GetBestHit(string tmName, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment, TMITagStrictness tagStrictness)
        {
            // Only the new engine finds memories by name.
            return NewEngine.GetBestHit(tmName, segment, contextId, precedingSegment, followingSegment, tagStrictness);
        }

        [Obsolete("OldTMEngine is no longer supported, use the NGTMEngine variant of GetBestHit instead.")]
        public TemporaryMemoryHit GetBestHit(Guid tmGuid, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment)
        {
            return GetBestHitFromTemporaryTM(TMEngineType.HybridTM, tmGuid, segment, contextId, precedingSegment, followingSegment);
        }

        public TMInfo Rename(string tmName, Guid guid, string currentDirectory, string newName, string newPath = null)
        {
            var info = OldEngine.Rename(tmName, guid, currentDirectory, newName, newPath);
            NewEngine.Rename(tmName, guid, currentDirectory, newName, newPath);
            return info;
        }

        public ITryDisposable OpenAsTryDisposable(string tmDirectory, bool IsRepairNeeded)
        {
            return Open(tmDirectory, IsRepairNeeded);
        }

        public TMEntry GetEntry(string tmName, TranslationMemory translationMemory, int key)
        {
            return OldEngine.GetEntry(tmName, translationMemory, key);
        }

        public void UpdateEntry(string tmName, TranslationMemory translationMemory, TMEntry entry, bool offline)
        {
            OldEngine.UpdateEntry(tmName, translationMemory, entry, offline);
            NewEngine.UpdateEntry(tmName, translationMemory, entry, offline);
        }

        public void DeleteEntry(string tmName, TranslationMemory translationMemory, int key)
        {
            OldEngine.DeleteEntry(tmName, translationMemory, key);
            NewEngine.DeleteEntry(tmName, translationMemory, key);
        }

        public TMHit[] Lookup(Guid tmGuid, string tmName, TranslationMemory translationMemory, IQuerySession querySession, TMQueryInfo queryInfo, ServerLookupParams lookupParams,
            out LookupSourceInfo sourceInfo)
        {
            return Lookup(translationMemory, querySession, queryInfo, lookupParams, out sourceInfo);
        }

        public void BatchLookup(TMHit[,][] allHits, BatchLookupBestItem[] lookupItems, IQuerySession querySession, bool bestOnly, bool unambiguityCheck,
            TMQueryInfo queryInfo, LSCOptions lscOptions, Guid guid, string tmName, int tmIndex, bool registerMeasurement = true)
        {
            // The hybrid's batch lookup (HybridTMEngine.cs) knows no ambiguity check or LSC options.
            BatchLookup(allHits, lookupItems, querySession, bestOnly, queryInfo, guid, tmName, tmIndex, registerMeasurement);
        }

        public void BatchLookup(TMHit[,][] allHits, Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIds,
            IQuerySession querySession, bool bestOnly, bool unambiguityCheck, TMQueryInfo queryInfo, LSCOptions lscOptions,
            Guid tmGuid, string tmName, List<TimeSpan> lookupTimes, int tmIndex, bool registerMeasurement = true)
        {
            BatchLookup(allHits, segments, precedingSegments, followingSegments, contextIds, querySession, bestOnly, queryInfo, tmGuid, tmName, lookupTimes, tmIndex, registerMeasurement);
        }

        public TMInfo GetInfo(string directory, bool throwIfNotFound = true)
        {
            return OldEngine.GetInfo(directory, throwIfNotFound);
        }

        public void SetMetaScheme(string tmName, string tmDirectory, TMMetaScheme newscheme)
        {
            NewEngine.SetMetaScheme(tmName, tmDirectory, newscheme);
            OldEngine.SetMetaScheme(tmName, tmDirectory, newscheme);
        }

        public ConcordanceResult ConcordanceEx(string tmName, Guid tmGuid, TranslationMemory translationMemory, string[] texts, ConcordanceSettings settings,
            bool reverseLookup, TMSettingsFilter tmSettings)
        {
            return OldEngine.ConcordanceEx(tmName, tmGuid, translationMemory, texts, settings, reverseLookup, tmSettings);
        }

        public void StoreOfflineChanges(string tmName, TranslationMemory tm, List<TMEntry> newEntries, List<TMEntry> changedEntries)
        {
            OldEngine.StoreOfflineChanges(tmName, tm, newEntries, changedEntries);
            NewEngine.StoreOfflineChanges(tmName, tm, newEntries, changedEntries);
        }

        public DateTime Backup(string tmName, string tmDirectory, string destinationDirectory)
        {
            NewEngine.Backup(tmName, tmDirectory, destinationDirectory);
            return OldEngine.Backup(tmName, tmDirectory, destinationDirectory);
        }

        public bool Restore(string tmName, string sourceDirectory, string destinationDirectory, string temporaryDirectory, string db)
        {
            bool restoredOld = OldEngine.Restore(tmName, sourceDirectory, destinationDirectory, temporaryDirectory, db);
            bool restoredNew = NewEngine.Restore(tmName, sourceDirectory, destinationDirectory, temporaryDirectory, db);
            return restoredOld && restoredNew;
        }

        public IQuerySession GetQuerySession(Guid tmGuid, string tmName, TranslationMemory tm, bool batchQuery, bool fragmentSearch,
            List<TMFilter> filters, bool sumSoftPenalties, UInt64 roleMaskNPenalties,
            LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.Unknown)
        {
            return OldEngine.GetQuerySession(tmGuid, tmName, tm, batchQuery, fragmentSearch, filters, sumSoftPenalties, roleMaskNPenalties, tag);
        }

        public IQuerySession GetQuerySessionForPackageCreation(Guid tmGuid, string tmName, TranslationMemory tm, bool fragmentSearch,
            List<TMFilter> filters, bool sumSoftPenalties, ulong roleMaskNPenalties, LifecycleManagedResourceTag tag)
        {
            return OldEngine.GetQuerySessionForPackageCreation(tmGuid, tmName, tm, fragmentSearch, filters, sumSoftPenalties, roleMaskNPenalties, tag);
        }

        public (IQuerySession querySession, IQueryWindow queryWindow) CreateQueryWindow(TMInfo tmInfo,
            uint windowSize = 0,
            QueryWindowSortDimension sortDimension = QueryWindowSortDimension.Relevance,
            QueryWindowSortOrder sortOrder = QueryWindowSortOrder.Descending,
            QueryFilter filter = null,
            uint duplicateRemovalOptions = (uint)WindowQueryFlags.DisableDuplicateHitRemoval)
        {
            return OldEngine.CreateQueryWindow(tmInfo, windowSize, sortDimension, sortOrder, filter, duplicateRemovalOptions);
        }

        public IBuildSession GetBuildSession(string tmname, TranslationMemory translationMemory, LifecycleManagedResourceTag resourceTag)
        {
            return OldEngine.GetBuildSession(tmname, translationMemory, resourceTag);
        }

        public IMaintenanceSession GetMaintenanceSession(string tmName, TranslationMemory tm, bool import)
        {
            return OldEngine.GetMaintenanceSession(tmName, tm, import);
        }

        public void Register(string tmName, string tmPath = null)
        {
            OldEngine.Register(tmName, tmPath);
            NewEngine.Register(tmName, tmPath);
        }

        public void UnRegister(string tmName)
        {
            OldEngine.UnRegister(tmName);
            NewEngine.UnRegister(tmName);
        }

        public IBuildSession SwitchToBuild(string tmName, TranslationMemory tm, IQuerySession querySession, IQueryWindow queryWindow)
        {
            return OldEngine.SwitchToBuild(tmName, tm, querySession, queryWindow);
        }

        public IQuerySession SwitchToQuery(Guid tmGuid, string tmName, TranslationMemory tm, IBuildSession buildSession, ulong roleMaskNPenalties,
            LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.Unknown)
        {
            return OldEngine.SwitchToQuery(tmGuid, tmName, tm, buildSession, roleMaskNPenalties, tag);
        }
    }

    /// <summary>
    /// The older ITMEngine calls that HybridTMEngine.cs makes on the engines it wraps, each handed to
    /// the current member: memories by their name (the opened memory's, or the engine's info of the
    /// directory), temporary memories by their guid (the new engine names them by the guid's text).
    /// </summary>
    internal static class HybridTMEngineOlderCalls
    {
        // The tag strictness each temporary memory was made with; the new engine's lookup asks for it.
        private static readonly Dictionary<Guid, TMITagStrictness> temporaryStrictness = new Dictionary<Guid, TMITagStrictness>();

        public static void AddEntryByModifSession(this ITMEngine engine, TranslationMemory tm, TMEntry tmEntry, bool offline)
            => engine.AddEntryByModifSession(tm.Name, tm, tmEntry, offline);

        public static TMStorageResult AddEntryByBuildSession(this ITMEngine engine, IBuildSession buildSession, TMEntry tmEntry, TMStorageBehavior storageBehavior)
            => buildSession.AddEntry(tmEntry, storageBehavior);

        public static TMInfo Rename(this ITMEngine engine, Guid guid, string currentDirectory, string newName)
            => engine.Rename(engine.GetInfo(currentDirectory).Name, guid, currentDirectory, newName);

        public static TMEntry GetEntry(this ITMEngine engine, TranslationMemory tm, int key)
            => engine.GetEntry(tm.Name, tm, key);

        public static void UpdateEntry(this ITMEngine engine, TranslationMemory tm, TMEntry entry, bool offline)
            => engine.UpdateEntry(tm.Name, tm, entry, offline);

        public static void DeleteEntry(this ITMEngine engine, TranslationMemory tm, int key)
            => engine.DeleteEntry(tm.Name, tm, key);

        public static TMHit[] Lookup(this ITMEngine engine, TranslationMemory tm, IQuerySession querySession, TMQueryInfo queryInfo, ServerLookupParams lookupParams, out LookupSourceInfo sourceInfo)
            => engine.Lookup(tm.Info.Guid, tm.Name, tm, querySession, queryInfo, lookupParams, out sourceInfo);

        public static void SetMetaScheme(this ITMEngine engine, string tmDirectory, TMMetaScheme newscheme)
            => engine.SetMetaScheme(engine.GetInfo(tmDirectory).Name, tmDirectory, newscheme);

        public static ConcordanceResult ConcordanceEx(this ITMEngine engine, TranslationMemory tm, string[] texts, ConcordanceSettings settings, bool reverseLookup, TMSettingsFilter tmSettings)
            => engine.ConcordanceEx(tm.Name, tm.Info.Guid, tm, texts, settings, reverseLookup, tmSettings);

        public static void StoreOfflineChanges(this ITMEngine engine, TranslationMemory tm, List<TMEntry> newEntries, List<TMEntry> changedEntries)
            => engine.StoreOfflineChanges(tm.Name, tm, newEntries, changedEntries);

        public static void CreateTemporaryTM(this ITMEngine engine, Guid guid, LanguagePair languagePair, bool fragments, TMITagStrictness iTagStrictness)
        {
            // The current engines take no fragment choice for a temporary memory.
            var createInfo = new TMCreateInfo(null, guid.ToString(), null, null, null, null, null, null, false,
                new LangCodePair(languagePair.Source.LangCode, languagePair.Target.LangCode),
                false, false, true, false, false, false);
            lock (temporaryStrictness)
                temporaryStrictness[guid] = iTagStrictness;
            engine.CreateWithGuid(createInfo, guid, iTagStrictness, true);
        }

        public static TemporaryMemoryHit GetBestHitFromTemporaryTM(this ITMEngine engine, TMEngineType tmEngineType, Guid guid, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment)
        {
            if (engine is NGTMEngine)
            {
                TMITagStrictness strictness;
                lock (temporaryStrictness)
                    if (!temporaryStrictness.TryGetValue(guid, out strictness))
                        strictness = TMITagStrictness.PlaceholderIf;
                return engine.GetBestHit(guid.ToString(), segment, contextId, precedingSegment, followingSegment, strictness);
            }
#pragma warning disable CS0618 // the old engine finds its temporary memories by guid only
            return engine.GetBestHit(guid, segment, contextId, precedingSegment, followingSegment);
#pragma warning restore CS0618
        }

        public static void AddEntryToTemporaryTM(this ITMEngine engine, Guid guid, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment)
        {
            // A temporary memory holds source segments only: the target is left empty.
            var entry = new TMEntry(segment, Segment.Empty, false, false, Roles.Translator, DateTime.UtcNow, null, null,
                precedingSegment, followingSegment, contextId);
            if (engine is NGTMEngine)
            {
                engine.AddEntry(guid.ToString(), entry, false);
                return;
            }
#pragma warning disable CS0618 // the old engine finds its temporary memories by guid only
            engine.AddEntry(guid, entry);
#pragma warning restore CS0618
        }

        public static void DeleteTemporaryTM(this ITMEngine engine, Guid guid)
        {
            engine.Delete(guid, null, false, true);
            lock (temporaryStrictness)
                temporaryStrictness.Remove(guid);
        }

        public static void BatchLookupImpl(this NGTMEngine engine, TMHit[,][] allHits, int lookupItemsLength,
            Func<int, Segment> segments, Func<int, Segment> precedingSegments, Func<int, Segment> followingSegments, Func<int, string> contextIds,
            IQuerySession querySession, bool bestOnly, TMQueryInfo queryInfo, Guid guid, string tmName, List<TimeSpan> lookupTimes, int tmIndex, bool registerMeasurement)
        {
            var range = Enumerable.Range(0, lookupItemsLength);
            engine.BatchLookup(allHits, range.Select(segments).ToArray(), range.Select(precedingSegments).ToArray(), range.Select(followingSegments).ToArray(),
                range.Select(contextIds).ToArray(), querySession, bestOnly, false, queryInfo, null, guid, tmName, lookupTimes, tmIndex, registerMeasurement);
        }
    }
}
