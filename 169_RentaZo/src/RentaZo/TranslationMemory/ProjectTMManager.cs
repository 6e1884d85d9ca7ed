using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.WCFCommunication;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory
{
	using TranslationMemory = RentaZo.TMEngineWrapper.TranslationMemory;

	/// <summary>
	/// The translation memories of the open project (in no part: written from its callers in 022, 120, 136
	/// and 083's IProjectTMManager). Holds the project's TM list per target language with its primary and master
	/// TM, and runs lookups, batch lookups, adds and edits on the local TMs through TMOperationsHelper, each TM
	/// loaded once through the heavy-resource lifecycle manager. TMs on a server are listed but not looked up:
	/// no part holds the client's remote TM handler (TMHandler and its remote form are in no part).
	/// </summary>
	public class ProjectTMManager : IProjectTMManager
	{
		public static readonly ProjectTMManager Instance = new ProjectTMManager();

		private TMProjectInfoCollection infos = new TMProjectInfoCollection();
		private ITMSettingsManager tmSettingsManager;
		private TMEntryInfo entryInfo = new TMEntryInfo();
		private volatile bool cancelled;

		// The open batch lookup: the TMs asked, with their query sessions and query infos.
		private List<(TMProjectInfo Info, IQuerySession Session, TMQueryInfo Query)> batchLookup;
		// The open batch add: the TM written and its build session.
		private TMGlobalInfo batchAddInfo;
		private IBuildSession batchAddSession;

		public event EventHandler ProjectInfoListChanged;
		public event TMHitDelegate HitReady;
		public event EventHandler LookupStarted;
		public event TMLookupEndedDelegate LookupEnded;
		public event TMLookupErrorDelegate LookupError;

		public bool HasActiveTM => infos.Count > 0;

		public TMEntryInfo EntryInfo => entryInfo;

		public ITMSettingsManager TMSettingsManager => tmSettingsManager;

		public void SetProjectParams(ITMSettingsManager tmSettingsManager, TMEntryInfo einfo, string srcLangMain, bool strictSubLangMatchingTM)
		{
			this.tmSettingsManager = tmSettingsManager;
			entryInfo = einfo ?? new TMEntryInfo();
		}

		#region The project's TM list

		public TMProjectInfoCollection GetProjectInfos() => infos;

		public TMProjectInfoCollection GetProjectInfos(string languageCode, TMLanguageFilter[] tmFilter = null)
		{
			var result = new TMProjectInfoCollection();
			foreach (TMProjectInfo info in infos)
				if (info.MatchesLanguages(languageCode) && (tmFilter == null || TMLanguageFilterHelper.MatchesFilter(tmFilter, info.Guid, languageCode)))
					result.Add(info);
			return result;
		}

		public ProjectInfoCollection GetProjectinfos() => infos;

		public void SetProjectInfos(TMProjectInfoCollection newInfos)
		{
			infos = newInfos ?? new TMProjectInfoCollection();
			onProjectInfoListChanged();
		}

		public void AddToProject(GlobalInfo globalInfo, string langcode) => AddToProject(new[] { globalInfo }, langcode);

		/// <summary>
		/// A null language adds the TM for every target language of the project that is given.
		/// </summary>
		public void AddToProject(IEnumerable<GlobalInfo> globalInfos, string langcode, List<string> projectTargetLangCodes = null)
		{
			foreach (string lang in langcode != null || projectTargetLangCodes == null ? new[] { langcode } : projectTargetLangCodes.ToArray())
				foreach (TMGlobalInfo gi in globalInfos)
					if (infos[gi.Guid, lang] == null)
					{
						TMProjectInfo info = TMProjectInfo.CreateNewBasedOnGlobalInfo(entryInfo.UserName, null, gi, lang);
						info.GlobalInfo = copyOf(gi);
						infos.Add(info);
					}
			onProjectInfoListChanged();
		}

		public void RemoveFromProject(GlobalInfo globalInfo, string langcode) => RemoveFromProject(new[] { globalInfo }, langcode);

		public void RemoveFromProject(IEnumerable<GlobalInfo> globalInfos, string langcode, List<string> projectTargetLangCodes = null)
		{
			foreach (GlobalInfo gi in globalInfos)
			{
				infos.RemoveAll<TMProjectInfo>(i => i.Guid == gi.Guid && (langcode == null || i.LanguageCode == langcode));
				if (infos.FindByGuid(gi.Guid) == null)
					tmSettingsManager?.OnTMRemovedFromProject(gi.Guid);
			}
			onProjectInfoListChanged();
		}

		public bool CanBecomePrimary(GlobalInfo gInfo) => !gInfo.ReadOnly;

		/// <summary>
		/// The TM becomes the one that confirmed segments go to for the language; a null info leaves none.
		/// </summary>
		public void SetPrimary(GlobalInfo globalInfo, string langCode)
		{
			foreach (TMProjectInfo info in GetProjectInfos(langCode))
				info.IsPrimary = globalInfo != null && info.Guid == globalInfo.Guid;
			onProjectInfoListChanged();
		}

		public void SetMaster(GlobalInfo globalInfo, string langCode)
		{
			foreach (TMProjectInfo info in GetProjectInfos(langCode))
				info.IsMaster = globalInfo != null && info.Guid == globalInfo.Guid;
			onProjectInfoListChanged();
		}

		public ResourceProjectInfo GetPrimaryInfo(string lang) => GetProjectInfos(lang).GetAll(i => i.IsPrimary).FirstOrDefault();

		public ResourceProjectInfo GetMasterInfo(string lang) => GetProjectInfos(lang).GetAll(i => i.IsMaster).FirstOrDefault();

		public void RefreshThisGlobalInfoInAllProjectInfos(GlobalInfo ginfo)
		{
			foreach (TMProjectInfo info in infos.GetAll(ginfo.Guid))
				info.GlobalInfo = copyOf((TMGlobalInfo)ginfo);
		}

		public void UpdateProjectTMInfo(TMGlobalInfo tmInfo)
		{
			RefreshThisGlobalInfoInAllProjectInfos(tmInfo);
			onProjectInfoListChanged();
		}

		public void UpdateProjectTMInfosFromRemote(TMProjectInfoCollection tminfos)
		{
			UpdateRemoteRegistrations(tminfos.GetAll(i => !i.GlobalInfo.IsLocal()).Select(i => i.Guid), false, true);
		}

		/// <summary>
		/// Server TMs keep the info the project stored: the server's TM manager is reached through RentaZo.Controls'
		/// RemotingObjectFactory (147), a part above this one.
		/// </summary>
		public void UpdateRemoteRegistrations(IEnumerable<Guid> guidsToUpdate, bool isAsync, bool noErrorMsg)
		{
		}

		public void UpdateRemoteInfosPermission(bool dontThrow)
		{
		}

		/// <summary>
		/// Local TMs take the registry's current info (entry count, changes, validity).
		/// </summary>
		public void UpdateIsIntactPropertiesOfLocalResources()
		{
			foreach (TMProjectInfo info in infos)
			{
				TMGlobalInfo registered = info.GlobalInfo.IsLocal() ? TMFunctions.Registry.GetInfo(info.Guid) : null;
				if (registered != null)
					info.GlobalInfo = copyOf(registered);
			}
		}

		public void CheckTMAndTMFilters(TMGlobalInfo info)
		{
			TMSettings settings = tmSettingsManager?.GetTMSettingsForTMOrDefault(info.Guid);
			if (settings?.TMFilter != null && settings.TMFilter.TMFilters.Count > 0 && info.IsLocal() && !TranslationMemoryMgr.AreFiltersApplicable(info, settings.TMFilter.TMFilters))
				Log.WriteWarning(string.Format("The TM filter of the project does not apply to the TM {0}.", info.Name));
		}

		public void CheckTMAndTMFiltersForProject()
		{
			foreach (TMProjectInfo info in infos)
				CheckTMAndTMFilters(info.GlobalInfo);
		}

		public void CheckTMAndProjectDefaultTMProperties(TMGlobalInfo gInfo)
		{
			if (entryInfo.CustomFieldValues != null && gInfo.IsLocal() && !TranslationMemoryMgr.ArePropertiesApplicable(gInfo, entryInfo.CustomFieldValues))
				Log.WriteWarning(string.Format("The project's default TM properties do not apply to the TM {0}.", gInfo.Name));
		}

		/// <summary>
		/// A copy of the info that keeps its Guid (083's TMGlobalInfo.Clone leaves it out).
		/// </summary>
		private static TMGlobalInfo copyOf(TMGlobalInfo gi)
		{
			TMGlobalInfo copy = gi.Clone();
			copy.Guid = gi.Guid;
			return copy;
		}

		private void onProjectInfoListChanged() => ProjectInfoListChanged?.Invoke(this, EventArgs.Empty);

		#endregion

		#region Lookups

		public TMQueryInfo GetQueryInfo(TMProjectInfo info, TMEntryInfo entryInfo)
		{
			var query = new TMQueryInfo();
			query.SetFromSettings(tmSettingsManager?.GetTMSettingsForTMOrDefault(info.Guid) ?? TMSettings.CreateNewWithDefaults());
			query.Domain = entryInfo.Domain;
			query.Subject = entryInfo.Subject;
			query.ClientID = entryInfo.ClientID;
			query.ProjectID = entryInfo.ProjectID;
			query.TMEngineType = info.GlobalInfo.TMEngineType;
			return query;
		}

		private TMQueryInfo queryInfoFor(TMProjectInfo info, string sourceLang, int matchThresholdOverride, bool? adjustFuzzyHitOverride)
		{
			TMQueryInfo query = GetQueryInfo(info, entryInfo);
			if (matchThresholdOverride >= 0)
				query.MatchThreshold = (byte)matchThresholdOverride;
			if (adjustFuzzyHitOverride.HasValue)
				query.AdjustFuzzyHits = adjustFuzzyHitOverride.Value;
			// A TM stored the other way round answers for the reverse direction.
			query.ReverseLookup = info.GlobalInfo.LangCodePair != null && !RentaZo.Languages.Language.Similar(info.GlobalInfo.LangCodePair.SourceLangCode, sourceLang);
			return query;
		}

		private IEnumerable<TMProjectInfo> localTMs(string targetLang, TMLanguageFilter[] tmFilter) =>
			GetProjectInfos(targetLang, tmFilter).GetAll(i => i.GlobalInfo.IsLocal());

		/// <summary>
		/// The TM opened once and kept by the heavy-resource lifecycle manager, as the engines do.
		/// </summary>
		internal static TranslationMemory getTM(TMGlobalInfo info) => info.TMEngineType == TMEngineType.NGTM
			? TMOperationsHelper.Open(info.TMEngineType, info.Directory)	// the new engine opens a TM by its name and gives no object (null) to keep
			: (TranslationMemory)HrLifecycleManager.Instance.GetLoadedResource_RegisterIfNotRegistered(info.Guid,
				g => TMOperationsHelper.Open(info.TMEngineType, info.Directory), default(ResourceOwnershipLevel),
				ResourceDisposalConditions.ConditionForHeavyResources, HeavyResourceTypes.TM, LifecycleManagedResourceTag.TranslationMemory, info.Name);

		public TMHit[] Lookup(BasicLookupParams lookupParams, int matchThresholdOverride, string srcLang, string targetLang, TMLanguageFilter[] tmFilter = null)
		{
			cancelled = false;
			var hits = new List<TMHit>();
			foreach (TMProjectInfo info in localTMs(targetLang, tmFilter))
			{
				if (cancelled)
					break;
				TMGlobalInfo gi = info.GlobalInfo;
				TMHit[] found = TMOperationsHelper.Lookup(gi.TMEngineType, gi.Guid, gi.Name, getTM(gi), queryInfoFor(info, srcLang, matchThresholdOverride, null),
					new ServerLookupParams(lookupParams, null, new Dictionary<Guid, ulong>()), out LookupSourceInfo sourceInfo);
				if (found != null)
					hits.AddRange(found.Select(h => new TMHitClient(h, info)));
			}
			return hits.OrderByDescending(h => h.MatchRate).ToArray();
		}

		/// <summary>
		/// Looks up on a worker thread; the hits come through HitReady, then LookupEnded (or LookupError).
		/// </summary>
		public bool AsyncLookup(BasicLookupParams lookupParams, int lookupSessionId, LanguagePair languagePair, Roles roleWhoLooksup)
		{
			LookupStarted?.Invoke(this, EventArgs.Empty);
			ThreadPool.QueueUserWorkItem(_ =>
			{
				try
				{
					TMHit[] hits = Lookup(lookupParams, -1, languagePair.Source.LangCode, languagePair.Target.LangCode);
					HitReady?.Invoke(lookupParams.Segment, hits.Cast<TMHitClient>().ToArray(), null, lookupSessionId);
				}
				catch (Exception e)
				{
					LookupError?.Invoke(e);
				}
				LookupEnded?.Invoke(lookupSessionId);
			});
			return true;
		}

		public void BeginBatchLookup(int matchThresholdOverride, bool? adjustFuzzyHitOverride, string sourceLang, string targetLang, TMBatchLookupReason reason, TMLanguageFilter[] tmFilter = null)
		{
			EndBatchLookup();
			cancelled = false;
			batchLookup = localTMs(targetLang, tmFilter).Select(info =>
			{
				TMGlobalInfo gi = info.GlobalInfo;
				IQuerySession session = TMOperationsHelper.GetQuerySession(gi.TMEngineType, gi.Guid, gi.Name, getTM(gi), true, false, null, false,
					0x7F00000000000000UL, LifecycleManagedResourceTag.TranslationMemory);
				return (info, session, queryInfoFor(info, sourceLang, matchThresholdOverride, adjustFuzzyHitOverride));
			}).ToList();
		}

		public void EndBatchLookup()
		{
			if (batchLookup == null)
				return;
			foreach (var tm in batchLookup)
				tm.Session?.TryDispose();
			batchLookup = null;
		}

		public TMHit[,][] BatchLookupBest(BatchLookupBestItem[] lookupItems, bool unambiguityCheck, int matchThresholdOverride, int matchThresholdPretranslate, LSCOptions lscOptions, bool? adjustFuzzyHitOverride, LanguagePair languagePair, bool strictMatchOnly) =>
			BatchLookup(lookupItems, true, unambiguityCheck, matchThresholdOverride, matchThresholdPretranslate, lscOptions, adjustFuzzyHitOverride, languagePair, strictMatchOnly);

		/// <summary>
		/// Looks the items up in the TMs of the open batch (BeginBatchLookup); the result is [TM, item].
		/// </summary>
		public TMHit[,][] BatchLookup(BatchLookupBestItem[] lookupItems, bool bestOnly, bool unambiguityCheck, int matchThresholdOverride, int matchThresholdPretranslate, LSCOptions lscOptions, bool? adjustFuzzyHitOverride, LanguagePair languagePair, bool strictMatchOnly)
		{
			var tms = batchLookup ?? new List<(TMProjectInfo Info, IQuerySession Session, TMQueryInfo Query)>();
			var allHits = new TMHit[tms.Count, lookupItems.Length][];
			for (int t = 0; t < tms.Count && !cancelled; t++)
			{
				TMQueryInfo query = tms[t].Query;
				if (matchThresholdOverride >= 0)
					query.MatchThreshold = (byte)matchThresholdOverride;
				if (matchThresholdPretranslate >= 0)
					query.MatchThresholdPretranslate = (byte)matchThresholdPretranslate;
				TMOperationsHelper.BatchLookup(allHits, lookupItems, tms[t].Session, bestOnly, unambiguityCheck, query, lscOptions, tms[t].Info.Guid, tms[t].Info.GlobalInfo.Name, t);
				for (int i = 0; i < lookupItems.Length; i++)
					allHits[t, i] = allHits[t, i]?.Select(h => (TMHit)new TMHitClient(h, tms[t].Info)).ToArray();
			}
			return allHits;
		}

		public List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang, out Exception[] exceptions)
		{
			var results = new List<ConcordanceResult>();
			var errors = new List<Exception>();
			foreach (TMProjectInfo info in localTMs(targetLang, null))
			{
				TMGlobalInfo gi = info.GlobalInfo;
				try
				{
					TMQueryInfo query = queryInfoFor(info, sourceLang, -1, null);
					results.Add(TMOperationsHelper.ConcordanceEx(gi.TMEngineType, gi.Name, gi.Guid, getTM(gi), texts, settings, query.ReverseLookup, query.TMFilter));
				}
				catch (Exception e)
				{
					errors.Add(e);
				}
			}
			exceptions = errors.ToArray();
			return results;
		}

		public void CancelOperation(bool longOperation)
		{
			cancelled = true;
		}

		#endregion

		#region Entries

		public void BeginBatchAddEntry(TMGlobalInfo info, TMBatchAddReason reason = TMBatchAddReason.Other)
		{
			EndBatchAddEntry();
			batchAddInfo = info;
			batchAddSession = TMOperationsHelper.GetBuildSession(info.TMEngineType, info.Name, getTM(info), LifecycleManagedResourceTag.TMBatchAddImport);
		}

		/// <summary>
		/// Returns the positions (in the array given) of the entries that the TM stored.
		/// </summary>
		public int[] BatchAddEntry(TMEntry[] tmEntries)
		{
			var added = new List<int>();
			for (int i = 0; i < tmEntries.Length && batchAddSession != null; i++)
			{
				if (batchAddSession.AddEntry(tmEntries[i], TMStorageBehavior.CreateConfirm()) != null)
					added.Add(i);
			}
			return added.ToArray();
		}

		public void EndBatchAddEntry()
		{
			if (batchAddSession == null)
				return;
			try
			{
				batchAddSession.Commit();
			}
			finally
			{
				batchAddSession.TryDispose();
				batchAddSession = null;
				TMFunctions.RefreshInfoFromEngineOnTMUnload(batchAddInfo.Guid);
			}
		}

		public void AddEntry(TMEntry entry, TMProjectInfo info)
		{
			TMGlobalInfo gi = info.GlobalInfo;
			TMOperationsHelper.AddEntryByModifSession(gi.TMEngineType, gi.Name, getTM(gi), entry, false);
		}

		public void UpdateEntry(TMEntry entry, bool changeSource, TMProjectInfo info)
		{
			TMGlobalInfo gi = info.GlobalInfo;
			TMOperationsHelper.UpdateEntry(gi.TMEngineType, gi.Name, getTM(gi), entry, false);
		}

		public TMEntry GetEntry(int key, TMProjectInfo info)
		{
			TMGlobalInfo gi = info.GlobalInfo;
			return TMOperationsHelper.GetEntry(gi.TMEngineType, gi.Name, getTM(gi), key);
		}

		public void DeleteEntry(int key, ResourceProjectInfo info)
		{
			TMGlobalInfo gi = ((TMProjectInfo)info).GlobalInfo;
			TMOperationsHelper.DeleteEntry(gi.TMEngineType, gi.Name, getTM(gi), key);
		}

		public void AddEntryToPrimary(Segment sourceSegment, Segment targetSegment, Segment precedingSegment, Segment followingSegment, string contextID, string targetLanguage, string documentName, bool sourceIsOriginal, Roles role) =>
			addEntryTo((TMProjectInfo)GetPrimaryInfo(targetLanguage), sourceSegment, targetSegment, precedingSegment, followingSegment, contextID, documentName, role);

		public void AddEntryToMaster(Segment sourceSegment, Segment targetSegment, Segment precedingSegment, Segment followingSegment, string contextID, string targetLanguage, string documentName, bool sourceIsOriginal, Roles role) =>
			addEntryTo((TMProjectInfo)GetMasterInfo(targetLanguage), sourceSegment, targetSegment, precedingSegment, followingSegment, contextID, documentName, role);

		private void addEntryTo(TMProjectInfo info, Segment source, Segment target, Segment preceding, Segment following, string contextID, string documentName, Roles role)
		{
			if (info == null)
				return;
			AddEntry(new TMEntry(source, target, false, false, role, DateTime.UtcNow, documentName, entryInfo, preceding, following, contextID), info);
		}

		#endregion

		public void Dispose()
		{
			EndBatchLookup();
			EndBatchAddEntry();
		}
	}
}
