/*
 * Pulls a server project's corpora, muses, term bases, translation memories and light resources
 * (rule sets and settings) into a local-copy project. The constructor builds one sync proxy from
 * the parameters and hands that same proxy to a TB helper and a TM helper, so every download goes
 * through it. The corpus, muse and light-resource methods refuse projects that are not local
 * copies. The light-resource methods first start a get-latest job for the downloaded references.
 * They then rewrite the project's registries with saving blocked, and unblock and autosave in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls.ResFx;
using RentaZo.Muse.Common;
using static RentaZo.Muse.GUI.ProjectMuseCollection;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ProjectSync;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationEnvironment.MT;
using Microsoft.Extensions.DependencyInjection;
using Bridarix.Utils;
using HashHelper = Bridarix.Telemetry.Utils.HashHelper;

namespace RentaZo.Project.Synchronization;

internal class LocalCopyResourceSyncHelper
{
	/// <summary>
	/// Input bag for one sync run. The Server*List arrays and ServerProjectId only shape the proxy
	/// when ServerProjectResourceInfo is null.
	/// </summary>
	public class Parameters
	{
		public bool CreateOfflineTMTBCopies;

		public IProgressContext Progress;

		public RentaZo.Project.ProjectDocument ProjectDocument;

		/// <summary>
		/// Drives removal of this server's corpora and muses here and is also passed to the TB
		/// helper; the TM helper gets RemoveExistingTMsBeforeUpdate instead.
		/// </summary>
		public bool RemoveExistingResourcesBeforeUpdate;

		public bool RemoveExistingTMsBeforeUpdate;

		public string ServerAddress;

		public ServerProjectResourceInfo[] ServerLightResourceList;

		public HeavyResourceInfo[] ServerLiveDocsList;

		/// <summary>
		/// Fallback ID only: the document's ServerProjectGuid wins when it has a value, and
		/// Guid.Empty after that choice makes construction throw.
		/// </summary>
		public Guid ServerProjectId;

		public HeavyResourceInfo[] ServerMuseList;

		public HeavyResourceInfo[] ServerTBList;

		public HeavyResourceInfo[] ServerTMList;

		/// <summary>
		/// When set, the proxy is built from this object alone, and the separate resource lists are
		/// not handed to it.
		/// </summary>
		public ServerProjectResourceSyncInfo ServerProjectResourceInfo;
	}

	private Parameters parameters;

	private LocalCopyResourceSyncProxy resourceProxy;

	private LocalCopyTBHelper tbHelper;

	private LocalCopyTMHelper tmHelper;

	/// <summary>
	/// Resolved from the container on every access and may be null, which is why callers use ?. on
	/// it.
	/// </summary>
	private static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

	public LocalCopyResourceSyncHelper(Parameters parameters)
	{
		this.parameters = parameters;
		// Must run before the helpers are created, because both receive the proxy it assigns.
		initializeResourceProxy();
		tbHelper = new LocalCopyTBHelper(parameters.ServerAddress, parameters.ProjectDocument, resourceProxy, parameters.CreateOfflineTMTBCopies, parameters.RemoveExistingResourcesBeforeUpdate, parameters.Progress);
		tmHelper = new LocalCopyTMHelper(parameters.ServerAddress, parameters.ProjectDocument, resourceProxy, parameters.CreateOfflineTMTBCopies, parameters.RemoveExistingTMsBeforeUpdate, parameters.Progress);
	}

	public void AddCorporaToProject()
	{
		if (!parameters.ProjectDocument.IsLocalCopyProject)
		{
			throw new InvalidOperationException();
		}
		// The download happens before any removal, so if it throws, the project's existing corpora
		// stay untouched.
		List<CorpusInfo> corpora = resourceProxy.DownloadCorpora();
		// Removal runs even when the server returns no corpora. In that case the project ends up
		// with none of this server's corpora.
		if (parameters.RemoveExistingResourcesBeforeUpdate)
		{
			removeLiveDocs();
		}
		if (corpora == null || corpora.Count <= 0)
		{
			return;
		}
		foreach (CorpusInfo corpus in corpora)
		{
			parameters.ProjectDocument.RDProjectInfos.AddOrModifyCorpus(corpus);
		}
		// Pushes the updated corpus list to the corpus manager once, after all corpora have been
		// added or modified.
		ProjectCorpusManager.Instance.SetProjectParams(parameters.ProjectDocument.ProjectGuid, parameters.ProjectDocument.RDProjectInfos, parameters.ProjectDocument.CorpusSettingsManager, parameters.ProjectDocument.GetUserNamePovider(), false);
	}

	public void AddMusesToProject()
	{
		if (!parameters.ProjectDocument.IsLocalCopyProject)
		{
			throw new InvalidOperationException();
		}
		// As with corpora, the download comes first and removal runs even if the list turns out
		// empty.
		List<MuseInfo> muses = resourceProxy.DownloadMuses();
		if (parameters.RemoveExistingResourcesBeforeUpdate)
		{
			removeMuses();
		}
		if (muses == null || muses.Count <= 0)
		{
			return;
		}
		foreach (MuseInfo muse in muses)
		{
			parameters.ProjectDocument.MuseProjectManager.AddToProject(muse);
		}
	}

	public void AddTBsToProject(IJob parentJob)
	{
		tbHelper.AddTBsToProject(parentJob);
	}

	public void AddTMsToProject(IJob parentJob)
	{
		tmHelper.AddTMsToProject(parentJob);
	}

	public void AddLightResToProject()
	{
		RentaZo.Project.ProjectDocument projectDocument = parameters.ProjectDocument;
		if (!projectDocument.IsLocalCopyProject)
		{
			throw new InvalidOperationException();
		}
		List<ServerProjectLightResourceSyncInfo> lightResources = resourceProxy.DownloadLightResources() ?? new List<ServerProjectLightResourceSyncInfo>(); // null: the server project has none (an empty list comes back null)
		string serverAddress = parameters.ServerAddress;
		// Groups the downloaded entries by resource type name, building references bound to this
		// server address.
		Dictionary<string, List<ResourceRef>> groupedByResourceTypes = lightResources.GetGroupedByResourceTypes(serverAddress);
		ResourcesByResourceTypes resourcesByResourceTypes = new ResourcesByResourceTypes();
		foreach (KeyValuePair<string, List<ResourceRef>> group in groupedByResourceTypes)
		{
			foreach (ResourceRef groupRef in group.Value)
			{
				resourcesByResourceTypes.AddIfNotContained(group.Key, groupRef.Guid);
			}
		}
		// Requests the latest version of every downloaded light resource, with each type and Guid
		// pair added once. The returned value is not used, and the registration below does not
		// wait on it.
		ClientResourceManager.GetLatestAllJob.ExecuteAsync(serverAddress, resourcesByResourceTypes);
		// Blocks saving while the registries are rewritten; the finally block clears the flag and
		// autosaves once, even if a step throws.
		projectDocument.blockSaving = true;
		try
		{
			HashSet<string> clearedVeldeVikObjects = new HashSet<string>();
			HashSet<string> clearedIgnoreListObjects = new HashSet<string>();
			bool nonTransCleared = false;
			foreach (ServerProjectLightResourceSyncInfo syncInfo in lightResources)
			{
				// Type names not matched by any case are skipped. SegRules, TMSettings,
				// CorpusSettings, QASettings, MTSettings and PathRules clear their object on every
				// entry, so with two entries for one ObjectId only the second remains.
				switch (syncInfo.ResourceTypeName)
				{
				case "SegRules":
				{
					projectDocument.SegmentationRuleResources.RemoveAndCloseResourcesOfObject(syncInfo.ObjectId);
					ResourceRef segRulesRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.SegmentationRuleResources.AddToProject(segRulesRef, syncInfo.ObjectId);
					break;
				}
				case "VeldeVik":
				{
					// Several VeldeVik entries can share an ObjectId; only the first entry for
					// that object clears its existing resources, so later entries add alongside
					// instead of wiping the ones just added.
					if (clearedVeldeVikObjects.Add(syncInfo.ObjectId))
					{
						projectDocument.VeldeViklationRuleResources.RemoveAndCloseResourcesOfObject(syncInfo.ObjectId);
					}
					ResourceRef veldeVikRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.VeldeViklationRuleResources.AddToProject(veldeVikRef, syncInfo.ObjectId);
					break;
				}
				case "NonTrans":
				{
					if (!nonTransCleared)
					{
						// The flag makes the whole NonTrans registry clear only on the first
						// entry, so every later NonTrans entry accumulates.
						projectDocument.NonTranslatableRuleResources.RemoveAndCloseAllResources();
						nonTransCleared = true;
					}
					ResourceRef nonTransRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.NonTranslatableRuleResources.AddToProject(nonTransRef);
					break;
				}
				case "TMSettings":
				{
					ResourceRef tmSettingsRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.TMSettingsResources.RemoveAndCloseResourcesOfObject(syncInfo.ObjectId);
					projectDocument.TMSettingsResources.AddToProject(tmSettingsRef, syncInfo.ObjectId);
					break;
				}
				case "CorpusSettings":
				{
					ResourceRef corpusSettingsRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.CorpusSettingsResources.RemoveAndCloseResourcesOfObject(syncInfo.ObjectId);
					projectDocument.CorpusSettingsResources.AddToProject(corpusSettingsRef, syncInfo.ObjectId);
					break;
				}
				case "QASettings":
				{
					projectDocument.QAConfigResources.RemoveAndCloseResourcesOfObject(syncInfo.ObjectId);
					ResourceRef qaSettingsRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.QAConfigResources.AddToProject(qaSettingsRef, syncInfo.ObjectId);
					break;
				}
				case "MTSettings":
				{
					projectDocument.MTSettingsResources.RemoveAndCloseResourcesOfObject(syncInfo.ObjectId);
					ResourceRef mtSettingsRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.MTSettingsResources.AddToProject(mtSettingsRef, syncInfo.ObjectId);
					break;
				}
				case "PathRules":
				{
					projectDocument.ExportPathRuleResources.RemoveAndCloseResourcesOfObject(syncInfo.ObjectId);
					ResourceRef pathRulesRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.ExportPathRuleResources.AddToProject(pathRulesRef, syncInfo.ObjectId);
					break;
				}
				case "IgnoreLists":
				{
					// Ignore lists follow the VeldeVik pattern: each object is cleared once, then
					// all of its entries are added.
					if (clearedIgnoreListObjects.Add(syncInfo.ObjectId))
					{
						projectDocument.IgnoreListsResources.RemoveAndCloseResourcesOfObject(syncInfo.ObjectId);
					}
					ResourceRef ignoreListRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.IgnoreListsResources.AddToProject(ignoreListRef, syncInfo.ObjectId);
					break;
				}
				case "LQA":
				{
					// Every LQA entry clears the whole registry. For entries A then B, only B is
					// registered afterwards; FontSubstitution below behaves the same.
					projectDocument.LQAModelResources.RemoveAndCloseAllResources();
					ResourceRef lqaRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.LQAModelResources.AddToProject(lqaRef);
					break;
				}
				case "FontSubstitution":
				{
					projectDocument.FontSubstitutionResources.RemoveAndCloseAllResources();
					ResourceRef fontSubstitutionRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, null);
					projectDocument.FontSubstitutionResources.AddToProject(fontSubstitutionRef);
					break;
				}
				}
			}
		}
		finally
		{
			projectDocument.blockSaving = false;
			projectDocument.AutoSave();
		}
	}

	/// <summary>
	/// Rebuilds one registry from the downloaded entries of a single type: it fetches the latest
	/// versions, empties the registry, adds each matching entry under its object, and can emit MT
	/// telemetry per resource.
	/// </summary>
	public void AddLightResToProjectByType(string resourceName, ProjectResourceRegistry resourceRegistry, bool createMTTelemetry)
	{
		RentaZo.Project.ProjectDocument projectDocument = parameters.ProjectDocument;
		if (!projectDocument.IsLocalCopyProject)
		{
			throw new InvalidOperationException();
		}
		List<ServerProjectLightResourceSyncInfo> lightResources = resourceProxy.DownloadLightResources() ?? new List<ServerProjectLightResourceSyncInfo>(); // null: the server project has none (an empty list comes back null)
		string serverAddress = parameters.ServerAddress;
		Dictionary<string, List<ResourceRef>> groupedByResourceTypes = lightResources.GetGroupedByResourceTypes(serverAddress);
		ResourcesByResourceTypes resourcesByResourceTypes = new ResourcesByResourceTypes();
		foreach (KeyValuePair<string, List<ResourceRef>> group in groupedByResourceTypes)
		{
			// Only the requested type is queued for the get-latest job; other groups are skipped.
			if (group.Key != resourceName)
			{
				continue;
			}
			foreach (ResourceRef groupRef in group.Value)
			{
				resourcesByResourceTypes.AddIfNotContained(group.Key, groupRef.Guid);
			}
		}
		ClientResourceManager.GetLatestAllJob.ExecuteAsync(serverAddress, resourcesByResourceTypes);
		projectDocument.blockSaving = true;
		try
		{
			// Keys come from a clone so that removing objects does not change the collection being
			// enumerated. Every object is removed, including ones the server no longer lists.
			foreach (string key in resourceRegistry.CloneInnerRegistry().Keys)
			{
				resourceRegistry.RemoveAndCloseResourcesOfObject(key);
			}
			// Guids for which telemetry was sent successfully. A repeated Guid yields one set of
			// events, while a failed attempt is not recorded, so a later entry with the same Guid
			// tries again.
			HashSet<Guid> closedMtSettingsRefs = new HashSet<Guid>();
			ServerProjectLightResourceSyncInfo[] matchingResources = (from i in lightResources
				where i.ResourceTypeName == resourceName
				select i).ToArray();
			foreach (ServerProjectLightResourceSyncInfo syncInfo in matchingResources)
			{
				// May return null; the reference then gets a null name and no telemetry is
				// attempted for it.
				ResourceInfo resourceInfo = ClientResourceManager.Instance.GetResourceInfo(serverAddress, resourceName, syncInfo.Id);
				ResourceRef resourceRef = new ResourceRef(serverAddress, syncInfo.Id, syncInfo.IsPrimary, resourceInfo?.Name);
				resourceRegistry.AddToProject(resourceRef, syncInfo.ObjectId);
				if (!createMTTelemetry || closedMtSettingsRefs.Contains(resourceRef.Guid) || resourceInfo == null)
				{
					continue;
				}
				bool measured = createMTTelemetryMeasurements(resourceInfo, projectDocument.ProjectGuid);
				if (measured)
				{
					closedMtSettingsRefs.Add(resourceRef.Guid);
				}
			}
		}
		finally
		{
			projectDocument.blockSaving = false;
			projectDocument.AutoSave();
		}
	}

	private void initializeResourceProxy()
	{
		Guid serverProjectId = parameters.ServerProjectId;
		// The document's stored server project ID takes precedence over the one passed in.
		if (parameters.ProjectDocument.ServerProjectGuid.HasValue)
		{
			serverProjectId = parameters.ProjectDocument.ServerProjectGuid.Value;
		}
		if (serverProjectId == Guid.Empty)
		{
			throw new InvalidOperationException("Unknown server project.");
		}
		// With resource info supplied, the proxy is created from it and the project-ID constructor
		// is never reached.
		if (parameters.ServerProjectResourceInfo != null)
		{
			resourceProxy = new LocalCopyResourceSyncProxy(parameters.ServerAddress, parameters.ServerProjectResourceInfo);
			return;
		}
		resourceProxy = new LocalCopyResourceSyncProxy(parameters.ServerAddress, serverProjectId, parameters.ProjectDocument.TargetLangCodes)
		{
			CorpusInfo = parameters.ServerLiveDocsList,
			MuseInfo = parameters.ServerMuseList,
			LightResourceInfo = parameters.ServerLightResourceList,
			TermBaseInfo = parameters.ServerTBList,
			TranslationMemoryInfo = parameters.ServerTMList
		};
	}

	private void removeLiveDocs()
	{
		RentaZo.Project.ProjectDocument projectDocument = parameters.ProjectDocument;
		// Only non-local corpora whose server URL equals the project's server name are removed;
		// corpora from other servers or local ones stay.
		List<CorpusInfo> serverCorpora = projectDocument.RDProjectInfos.CorpusList.Where((CorpusInfo x) => !x.IsLocal() && x.ServerURL == projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName).ToList();
		foreach (CorpusInfo corpus in serverCorpora)
		{
			ProjectCorpusManager.Instance.RemoveCorpusFromProject(projectDocument.ProjectGuid, corpus);
		}
	}

	private void removeMuses()
	{
		RentaZo.Project.ProjectDocument projectDocument = parameters.ProjectDocument;
		// Mirrors removeLiveDocs: only remote muses on the project's own server are removed, by
		// their Guid.
		List<MuseProjectInfo> serverMuses = projectDocument.MuseInfos.Muses.Where((MuseProjectInfo x) => x.IsRemote && x.Url == projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName).ToList();
		foreach (MuseProjectInfo muse in serverMuses)
		{
			projectDocument.MuseProjectManager.RemoveFromProject(muse.MuseGuid);
		}
	}

	/// <summary>
	/// Returns true only when the MT settings were read and events were emitted. The resource is
	/// opened first and closed in finally whatever happens in between.
	/// </summary>
	private bool createMTTelemetryMeasurements(ResourceInfo resInfo, Guid projectGuid)
	{
		if (resInfo == null)
		{
			return false;
		}
		try
		{
			ClientResourceManager.Instance.OpenResource(resInfo.Url, "MTSettings", resInfo.Guid);
			MTSettingsData mTSettingsData = (MTSettingsData)ClientResourceManager.Instance.GetData(resInfo.Url, "MTSettings", resInfo.Guid);
			// One event per listed plugin. An empty settings list emits nothing but still returns
			// true, which marks the Guid as measured.
			List<string> enabledProviders = mTSettingsData.MTSettings.Select((MTSettingsData.MTSetting setting) => setting.PluginId).ToList();
			enabledProviders.ForEach(delegate(string provider)
			{
				// AdaptivePluginId stays null unless the adaptive plugin ID appears among the
				// listed plugins. Both IDs are hashed rather than sent as raw Guids.
				TelemetryLogger?.TrackEvent(new AddMachineTranslationSettingsEvent
				{
					ProjectIsLocal = false.ToString(),
					MachineTranslationSettingsIsLocal = false.ToString(),
					PluginId = provider,
					ResourceIdHash = HashHelper.ComputeHash(resInfo.Guid, false),
					PreTranslationPluginId = mTSettingsData.PreTranslationPluginId,
					LookupMode = convertLookupLevel(mTSettingsData.LookupMode),
					MatchPatchPluginId = mTSettingsData.MatchPatchPluginId,
					AdaptivePluginId = enabledProviders.FirstOrDefault((string pluginId) => pluginId == mTSettingsData.AdaptiveMTPluginId),
					ProjectIdHash = HashHelper.ComputeHash(projectGuid, false)
				});
			});
			return true;
		}
		catch (Exception exception)
		{
			// Any failure is logged and reported as false. This includes a cast failure or an
			// unmapped lookup level from convertLookupLevel.
			Log.WriteError("An error occurred during collecting the MT telemetry data.", exception, "LocalCopyResourceSyncHelper");
			return false;
		}
		finally
		{
			if (resInfo != null)
			{
				ClientResourceManager.Instance.CloseResource(resInfo.Url, resInfo.Guid);
			}
		}
	}

	/// <summary>
	/// Maps the four lookup levels to telemetry strings; any other value throws
	/// ArgumentOutOfRangeException, which the caller's catch turns into false.
	/// </summary>
	private string convertLookupLevel(LookupLevels level)
	{
		return level switch
		{
			LookupLevels.Always => "always", 
			LookupLevels.Never => "never", 
			LookupLevels.OnNoExactTMMatch => "onNoExactTMMatch", 
			LookupLevels.OnNoGoodTMMatch => "onNoGoodTMMatch", 
			_ => throw new ArgumentOutOfRangeException("level"), 
		};
	}
}
