/*
 * Declares the contract for a translation-memory engine. It covers creating, opening, renaming,
 * registering, backing up, restoring and deleting memories, reading and writing their entries, and
 * single, batch and concordance lookups. Most entry and lookup members take both a TM name and a
 * TranslationMemory, which the alias inside the namespace maps to the wrapper type. Query and
 * build sessions are obtained separately, and SwitchToBuild and SwitchToQuery each take a session
 * of one kind and hand back the other. Two Guid-only overloads are marked obsolete.
 */
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using NGTM;
using System;
using System.Collections.Generic;
using System.Linq;
using static RentaZo.TranslationMemory.TemporaryTM;
using RentaZo.TMEngineWrapper;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory
{
    using TranslationMemory = RentaZo.TMEngineWrapper.TranslationMemory;

    public interface ITMEngine
    {
        void AddEntryByModifSession(string tmName, TranslationMemory translationMemory, TMEntry tmEntry, bool offline);
        void AddEntry(string tmName, TMEntry tmEntry, bool isImportMode);

        [Obsolete("OldTMEngine is no longer supported, use the NGTMEngine variant of AddEntry instead.")]
        void AddEntry(Guid tmGuid, TMEntry tmEntry);
        Guid Create(TMCreateInfo createInfo);

        /// <summary>
        /// Unlike Create, which returns a Guid, here the caller supplies newGuid. Tag strictness
        /// defaults to PlaceholderIf, and the memory is non-temporary unless isTemporary is set.
        /// </summary>
        Guid CreateWithGuid(TMCreateInfo createInfo, Guid newGuid, 
            TMITagStrictness tagStrictness = TMITagStrictness.PlaceholderIf, 
            bool isTemporary = false);

        /// <summary>
        /// The isTemporary default of false matches the flag that CreateWithGuid takes.
        /// </summary>
        void Delete(Guid guid, string directory, bool deleteOldTMFiles, bool isTemporary = false);
        /// <summary>
        /// Matches one segment together with its context id and the segments before and after it,
        /// and returns a single hit rather than an array.
        /// </summary>
        TemporaryMemoryHit GetBestHit(string tmName, Segment segment, string contextId, Segment precedingSegment, 
            Segment followingSegment, TMITagStrictness tagStrictness);

        [Obsolete("OldTMEngine is no longer supported, use the NGTMEngine variant of GetBestHit instead.")]
        TemporaryMemoryHit GetBestHit(Guid tmGuid, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment);

        TMInfo Rename(string tmName, Guid guid, string currentDirectory, string newName, string newPath = null);
        TranslationMemory Open(string tmDirectory, bool IsRepairNeeded);
        /// <summary>
        /// An alternative to Open that yields an ITryDisposable instead of the TranslationMemory
        /// wrapper.
        /// </summary>
        ITryDisposable OpenAsTryDisposable(string tmDirectory, bool IsRepairNeeded);
        TMEntry GetEntry(string tmName, TranslationMemory translationMemory, int key);
        void UpdateEntry(string tmName, TranslationMemory translationMemory, TMEntry entry, bool offline);
        void DeleteEntry(string tmName, TranslationMemory translationMemory, int key);

        /// <summary>
        /// Returns the hits as an array, and the caller must also receive sourceInfo as an out
        /// variable.
        /// </summary>
        TMHit[] Lookup(Guid tmGuid, string tmName, TranslationMemory translationMemory, IQuerySession querySession, TMQueryInfo queryInfo, ServerLookupParams lookupParams,
            out LookupSourceInfo sourceInfo);

        /// <summary>
        /// Returns nothing, so results are written into allHits, a two-dimensional array in which
        /// each cell holds its own TMHit array; registerMeasurement defaults to true.
        /// </summary>
        void BatchLookup(TMHit[,][] allHits, BatchLookupBestItem[] lookupItems, IQuerySession querySession, bool bestOnly, bool unambiguityCheck,
            TMQueryInfo queryInfo, LSCOptions lscOptions, Guid guid, string tmName, int tmIndex, bool registerMeasurement = true);

        /// <summary>
        /// Uses the same allHits result shape as the overload above, but takes the items as
        /// separate arrays of segments, preceding and following segments and context ids, plus a
        /// lookupTimes list.
        /// </summary>
        void BatchLookup(TMHit[,][] allHits, Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIds,
            IQuerySession querySession, bool bestOnly, bool unambiguityCheck, TMQueryInfo queryInfo, LSCOptions lscOptions, 
            Guid tmGuid, string tmName, System.Collections.Generic.List<TimeSpan> lookupTimes, int tmIndex, bool registerMeasurement = true);

        TMInfo GetInfo(string directory, bool throwIfNotFound = true);
        void UpdateInfo(string directory, TMUpdateInfo updateInfo);
        TMMetaScheme GetMetaScheme(string tmDirectory);
        void SetMetaScheme(string tmName, string tmDirectory, TMMetaScheme newscheme);
        ConcordanceResult ConcordanceEx(string tmName, Guid tmGuid, TranslationMemory translationMemory, string[] texts, ConcordanceSettings settings, 
            bool reverseLookup, TMSettingsFilter tmSettings);
        void StoreOfflineChanges(string tmName, TranslationMemory tm, List<TMEntry> newEntries, List<TMEntry> changedEntries);
        bool AreFiltersApplicable(string tmDirectory, List<TMFilter> fList);
        bool ArePropertiesApplicable(string tmDirectory, TMEntryMetadata metadata);
        DateTime Backup(string tmName, string tmDirectory, string destinationDirectory);
        bool Restore(string tmName, string sourceDirectory, string destinationDirectory, string temporaryDirectory, string db);

        /// <summary>
        /// roleMaskNPenalties is a 64-bit unsigned value, and the tag defaults to Unknown when it
        /// is not given.
        /// </summary>
        IQuerySession GetQuerySession(Guid tmGuid, string tmName, TranslationMemory tm, bool batchQuery, bool fragmentSearch,
            List<TMFilter> filters, bool sumSoftPenalties, UInt64 roleMaskNPenalties, 
            RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag tag = RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag.Unknown);

        /// <summary>
        /// Differs from GetQuerySession by having no batchQuery flag and by requiring the tag to be
        /// passed.
        /// </summary>
        IQuerySession GetQuerySessionForPackageCreation(Guid tmGuid, string tmName, TranslationMemory tm, bool fragmentSearch, 
            List<TMFilter> filters, bool sumSoftPenalties, ulong roleMaskNPenalties,
            RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag tag);

        (IQuerySession querySession, IQueryWindow queryWindow) CreateQueryWindow(TMInfo tmInfo,
            uint windowSize = 0,
            QueryWindowSortDimension sortDimension = QueryWindowSortDimension.Relevance,
            QueryWindowSortOrder sortOrder = QueryWindowSortOrder.Descending,
            QueryFilter filter = null,
            uint duplicateRemovalOptions = (uint)WindowQueryFlags.DisableDuplicateHitRemoval);
        
        IBuildSession GetBuildSession(string tmname, TranslationMemory translationMemory,
            RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag resourceTag);

        IMaintenanceSession GetMaintenanceSession(string tmName, TranslationMemory tm, bool import);

        void Register(string tmName, string tmPath = null);
        void UnRegister(string tmName);

        /// <summary>
        /// Takes the current query session and its window and returns a build session.
        /// </summary>
        IBuildSession SwitchToBuild(string tmName, TranslationMemory tm, IQuerySession querySession,
            IQueryWindow queryWindow);
        
        /// <summary>
        /// The reverse of SwitchToBuild: it takes a build session and returns a query session, and
        /// the tag again defaults to Unknown.
        /// </summary>
        IQuerySession SwitchToQuery(Guid tmGuid, string tmName, TranslationMemory tm, IBuildSession buildSession, ulong roleMaskNPenalties, 
            RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag tag = RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag.Unknown);
    }
}
