/*
 * Declares a per-project translation-memory manager: single, asynchronous and batch lookups,
 * concordance searches, adding, updating and deleting entries, and the memories attached to the
 * project for each language, including their primary and master roles. Batch lookups and batch
 * adds are grouped by Begin and End calls. BatchAddEntry takes only the entries, so the target
 * memory and the reason are passed to BeginBatchAddEntry. Lookup progress and results reach
 * callers through the Lookup events, and ProjectInfoListChanged reports changes to the attached
 * list. Implementations are disposable.
 */
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.Common.ResFx;
using RentaZo.Common.WCFCommunication;
using RentaZo.CoreStructures;
using System;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory.Common
{
    public interface IProjectTMManager : IDisposable
    {
        bool HasActiveTM { get; }

        TMEntryInfo EntryInfo { get; }

        event EventHandler ProjectInfoListChanged;

        event TMHitDelegate HitReady;

        event EventHandler LookupStarted;

        event TMLookupEndedDelegate LookupEnded;

        event TMLookupErrorDelegate LookupError;

        ITMSettingsManager TMSettingsManager { get; }

        /// <summary>
        /// Returns the hits directly. tmFilter defaults to null, so callers may leave it out.
        /// </summary>
        TMHit[] Lookup(BasicLookupParams lookupParams, int matchThresholdOverride, string srcLang, string targetLang, TMLanguageFilter[] tmFilter = null);

        /// <summary>
        /// adjustFuzzyHitOverride is a nullable bool, so null is a third state next to true and
        /// false.
        /// </summary>
        void BeginBatchLookup(int matchThresholdOverride, bool? adjustFuzzyHitOverride, string sourceLang, string targetLang, TMBatchLookupReason reason, TMLanguageFilter[] tmFilter = null);

        void EndBatchLookup();

        /// <summary>
        /// The result is a two-dimensional array whose cells are themselves arrays of hits; the
        /// implementation sets its shape.
        /// </summary>
        TMHit[,][] BatchLookupBest(BatchLookupBestItem[] lookupItems, bool unambiguityCheck, int matchThresholdOverride, int matchThresholdPretranslate, LSCOptions lscOptions, bool? adjustFuzzyHitOverride, LanguagePair languagePair, bool strictMatchOnly);

        void BeginBatchAddEntry(TMGlobalInfo info, TMBatchAddReason reason = TMBatchAddReason.Other);

        void EndBatchAddEntry();

        int[] BatchAddEntry(TMEntry[] tmEntries);

        /// <summary>
        /// The flag picks which kind of running operation the cancel is meant for.
        /// </summary>
        void CancelOperation(bool longOperation);

        void AddEntry(TMEntry entry, TMProjectInfo info);

        void UpdateEntry(TMEntry entry, bool changeSource, TMProjectInfo info);

        TMEntry GetEntry(int key, TMProjectInfo info);

        /// <summary>
        /// Unlike AddEntry, UpdateEntry and GetEntry, which take a TMProjectInfo, this takes a
        /// ResourceProjectInfo.
        /// </summary>
        void DeleteEntry(int key, ResourceProjectInfo info);

        /// <summary>
        /// Besides the source and target pair, it takes the neighbouring segments, a context ID,
        /// the document name and the role, so these can be stored with the entry.
        /// </summary>
        void AddEntryToPrimary(Segment sourceSegment, Segment targetSegment, Segment precedingSegment, Segment followingSegment, string contextID, string targetLanguage, string documentName, bool sourceIsOriginal, Roles role);

        void AddEntryToMaster(Segment sourceSegment, Segment targetSegment, Segment precedingSegment, Segment followingSegment, string contextID, string targetLanguage, string documentName, bool sourceIsOriginal, Roles role);

        ResourceProjectInfo GetPrimaryInfo(string lang);

        ResourceProjectInfo GetMasterInfo(string lang);

        /// <summary>
        /// The two GetProjectInfos overloads return TMProjectInfoCollection. GetProjectinfos, which
        /// differs only in the case of one letter, returns a ProjectInfoCollection.
        /// </summary>
        TMProjectInfoCollection GetProjectInfos();

        TMProjectInfoCollection GetProjectInfos(string languageCode, TMLanguageFilter[] tmFilter = null);

        ProjectInfoCollection GetProjectinfos();

        void RefreshThisGlobalInfoInAllProjectInfos(GlobalInfo ginfo);

        void AddToProject(GlobalInfo globalInfo, string langcode);

        /// <summary>
        /// projectTargetLangCodes is optional and defaults to null.
        /// </summary>
        void AddToProject(System.Collections.Generic.IEnumerable<GlobalInfo> globalInfos, string langcode, System.Collections.Generic.List<string> projectTargetLangCodes = null);

        bool CanBecomePrimary(GlobalInfo gInfo);

        void CheckTMAndTMFilters(TMGlobalInfo info);

        void CheckTMAndTMFiltersForProject();

        TMQueryInfo GetQueryInfo(TMProjectInfo info, TMEntryInfo entryInfo);

        void RemoveFromProject(GlobalInfo globalInfo, string langcode);

        void RemoveFromProject(System.Collections.Generic.IEnumerable<GlobalInfo> globalInfos, string langcode, System.Collections.Generic.List<string> projectTargetLangCodes = null);

        void SetPrimary(GlobalInfo globalInfo, string langCode);

        void SetMaster(GlobalInfo globalInfo, string langCode);

        void UpdateIsIntactPropertiesOfLocalResources();

        void UpdateRemoteRegistrations(System.Collections.Generic.IEnumerable<Guid> guidsToUpdate, bool isAsync, bool noErrorMsg);

        void UpdateProjectTMInfo(TMGlobalInfo tmInfo);

        void UpdateProjectTMInfosFromRemote(TMProjectInfoCollection tminfos);

        void SetProjectInfos(TMProjectInfoCollection newInfos);

        void SetProjectParams(ITMSettingsManager tmSettingsManager, TMEntryInfo einfo, string srcLangMain, bool strictSubLangMatchingTM);

        void CheckTMAndProjectDefaultTMProperties(TMGlobalInfo gInfo);

        void UpdateRemoteInfosPermission(bool dontThrow);

        /// <summary>
        /// Takes a session ID and the role doing the lookup, and returns a bool instead of hits.
        /// </summary>
        bool AsyncLookup(BasicLookupParams lookupParams, int lookupSessionId, LanguagePair languagePair, Roles roleWhoLooksup);

        /// <summary>
        /// Same parameters as BatchLookupBest, plus bestOnly.
        /// </summary>
        TMHit[,][] BatchLookup(BatchLookupBestItem[] lookupItems, bool bestOnly, bool unambiguityCheck, int matchThresholdOverride, int matchThresholdPretranslate, LSCOptions lscOptions, bool? adjustFuzzyHitOverride, LanguagePair languagePair, bool strictMatchOnly);

        /// <summary>
        /// Returns the concordance results and passes exceptions back through an out array instead
        /// of throwing them.
        /// </summary>
        System.Collections.Generic.List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang, out System.Exception[] exceptions);
    }
}
