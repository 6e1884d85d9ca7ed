/*
 * Connects a project that is a local copy of a server project to resources on that server, and
 * checks whether the server copy has changed. Every public method first requires
 * IsLocalCopyProject and throws InvalidOperationException otherwise. The change check sends a
 * serialized BeforeSyncRequest built from local timestamps and reads the four change flags of the
 * response. The translation memory and termbase methods fetch server metadata, then register
 * either the server resource itself or a local offline copy (reused or downloaded), and finally
 * fix primary and master choices or rank order. The other methods register corpora or replace
 * light resources in the project's resource collections.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Async;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Muse;
using RentaZo.Networking.Client;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.DocumentSync;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.GUI.CorpusManager;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Translation;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Project.LogicAndData.LocalCopyProject
{
	/// <summary>
	/// Holds no state; each method works only on the ProjectDocument and server address it is
	/// given, plus the process-wide singleton managers.
	/// </summary>
	internal class LocalCopyHelper
	{
		/// <summary>
		/// Returns true when the server reports changes, and also returns true without asking
		/// anything when the server is older than 7.0.0.
		/// </summary>
		public static bool ConnectServerCheckForChanges(ProjectDocument projectDocument, Form ownerForm)
		{
			if (!projectDocument.IsLocalCopyProject)
				throw new InvalidOperationException();

			// The session is validated before the version query, which uses the same server name.
			ClientSessionManager.Instance.ValidateAndGetUserSession(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, RemotingGuiBehavior.Slient);
			if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(7, 0, 0), projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName))
			{
				return true;
			}

			// Written inside the lambda run by ExecuteAsyncWithDelayedProgressForm and returned
			// after that call.
			bool hasChanges = false;
			AsyncHelper.ExecuteAsyncWithDelayedProgressForm(() => {
				var basicProps = projectDocument.StorageService.ListDocumentBasicProperties();
				// A document with no server timestamp counts as a change, and no request is sent
				// to the server. An empty document list passes this test and goes on to the
				// request.
				if (basicProps.Any(d => d.ServerTimestamp == null))
				{
					hasChanges = true;
					return;
				}
				// The newest local timestamp marks what the client already has. For example, with
				// document timestamps 5, 9 and 7, the value 9 is sent as DocumentServerTimestamp.
				var localMaxDocTimeStamp = basicProps.Max(d => d.ServerTimestamp);
				var syncRequest = new BeforeSyncRequest(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid);

				// Sending the GUIDs the client knows lets the server report both new and removed
				// documents, which are both switched on just below.
				syncRequest.DocumentsKnownByClient = projectDocument.TranslationInfos.Select(x => x.DocumentGuid).ToArray();
				syncRequest.CheckNewDocs = syncRequest.CheckRemovedDocs = true;
				syncRequest.CheckDocUpdates = true;
				syncRequest.DocumentServerTimestamp = localMaxDocTimeStamp;

				// Without a stored resource-list timestamp there is nothing to compare against, so
				// the resource-list check is turned off rather than sent with a null value.
				var resourceTimestamp = projectDocument.ProjectInfo.ServerProjectConnectInfo.ResourceListChangeServerTimestamp;
				if (resourceTimestamp == null)
				{
					syncRequest.CheckResourceListChanges = false;
				}
				else
				{
					syncRequest.CheckResourceListChanges = true;
					syncRequest.ResourceListServerTimestamp = resourceTimestamp;
				}
				var serverProject = RemotingObjectFactory.GetServerDocumentManager(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, RemotingGuiBehavior.Slient);
				// The request and the response both cross the remoting boundary as compact
				// ByteBuffer bytes.
				byte[] resultBytes = serverProject.CheckBeforeSynchronization(ByteBuffer.CompactSaveAndGetBytes(syncRequest));
				var result = ByteBuffer.CreateAndCompactLoad(resultBytes, b => new BeforeSyncResponse(b));

				// Any one of the four flags is enough to report changes.
				hasChanges = result.HasDocumentChanges || result.HasNewDocuments || result.HasRemovedDocuments || result.HasResourceListChanges;
			}, ownerForm, null);

			return hasChanges;
		}


		/// <summary>
		/// Adds each published server TM to the project, either as the server TM itself or as a
		/// local offline copy, then applies the server's primary and master choices.
		/// </summary>
		public static void AddTMsToProject(string serverAddress, HeavyResourceInfo[] serverTMList, ProjectDocument projectDocument, bool createOfflineTMTBCopies, IProgressContext progress)
		{
			if (!projectDocument.IsLocalCopyProject)
				throw new InvalidOperationException();

			var serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverAddress, RemotingGuiBehavior.Default);
			// A single call fetches the metadata for all listed GUIDs. Published holds the ones
			// the server still offers.
			var serverTMInfos = ByteBuffer.CreateAndCompactLoad(serverTMManager.GetTMInfos(serverTMList.GetGuids(), true), b => new TMServerInfos(b));

			var missingTMs = false;
			// Maps each server TM GUID to the GUID of the TM actually added to the project. This
			// is the local copy's GUID when an offline copy is used, and the same GUID otherwise.
			// The primary and master lookups below depend on it.
			Dictionary<Guid, Guid> originalToNewGuids = new Dictionary<Guid, Guid>();
			foreach (var tm in serverTMList)
			{
				// Unpublished TMs are skipped; one warning is logged after the loop for all of
				// them.
				if (!serverTMInfos.Published.Contains(tm.Guid))
				{
					missingTMs = true;
					continue;
				}

				// An offline copy is only worth making when some project document translates into
				// this TM's language.
				var needToDownloadForOfflineUse = projectDocument.TranslationInfos.Any(x => x.TargetLangCode == tm.LanguageCode);

				// Metadata that is published but comes back null is skipped without a warning.
				var tmMetaData = serverTMInfos.GlobalInfos[tm.Guid, ResourceType.TM];
				if (tmMetaData != null)
				{
					tmMetaData.Url = serverAddress;
					tmMetaData.Type = ResourceType.TM;
					// All four conditions, including the read-full-data permission, must hold to
					// use an offline copy. Otherwise the else branch registers the server TM
					// itself.
					if (createOfflineTMTBCopies && needToDownloadForOfflineUse && tmMetaData.AvailableOffline
						&& RemotingObjectFactory.GetAuthorizationManager(serverAddress, RemotingGuiBehavior.Default).HasRight(tmMetaData.Guid, TranslationMemoryPCR.Permissions.OpenForReadingFullData))
					{
						bool foundLocalTM = false;
						// Reuses the first registered local TM whose OriginalGuid is the server
						// TM's GUID, so no second download happens.
						foreach (TMGlobalInfo tmGlobalInfo in TMFunctions.Registry.GetAllInfos())
						{
							if (tmGlobalInfo.TMType == TMType.Local && tmGlobalInfo.OriginalGuid == tmMetaData.Guid)
							{
								foundLocalTM = true;
								// ContainsKey keeps the first mapping when the same TM appears
								// more than once in serverTMList.
								if (!originalToNewGuids.ContainsKey(tmMetaData.Guid))
									originalToNewGuids.Add(tmMetaData.Guid, tmGlobalInfo.Guid);
								projectDocument.TMProjectInfos.Add(TMProjectInfo.CreateNewBasedOnGlobalInfo("", "", tmGlobalInfo, tm.LanguageCode));
								break;
							}
						}
						if (!foundLocalTM)
						{
							progress.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ServerProjectImport.DownloadingTM"), tmMetaData.Name));
							// The download runs as a local job and is waited on here, so
							// OfflineTMInfo is read only after the job finishes.
							var offlineTMController = new DownloadTMFromServerController(null, tmMetaData);
							ClientJobManager.Instance.RegisterLocalJob(offlineTMController, false);
							ClientJobManager.Instance.WaitForJobToFinish(offlineTMController.JobInfo.JobId, true, false);
							if (!originalToNewGuids.ContainsKey(tmMetaData.Guid))
								originalToNewGuids.Add(tmMetaData.Guid, offlineTMController.OfflineTMInfo.Guid);
							projectDocument.TMProjectInfos.Add(TMProjectInfo.CreateNewBasedOnGlobalInfo("", "", offlineTMController.OfflineTMInfo, tm.LanguageCode));
						}
					}
					else
					{
						TMFunctions.Registry.RegisterResource(tmMetaData);
						projectDocument.TMProjectInfos.Add(
							TMProjectInfo.CreateNewBasedOnGlobalInfo("", "", tmMetaData,
								tm.LanguageCode));
						if (!originalToNewGuids.ContainsKey(tmMetaData.Guid))
							originalToNewGuids.Add(tmMetaData.Guid, tmMetaData.Guid);
					}
				}
			}

			if (missingTMs)
			{
				progress.LogWarning(RentaZoResourceManager.Instance.GetString("Project.TMNoLongerRegisteredOnServer"));
			}

			ProjectTMManager.Instance.SetProjectInfos(projectDocument.TMProjectInfos);

			//setting the primary and master; can only be done after adding TMs to project
			if (projectDocument.TMProjectInfos.Count > 0)
			{
				// Each pair maps a language code (Key) to a server TM GUID (Value). Without
				// offline copies, project TM GUIDs equal server GUIDs. With offline copies, the
				// GUID is first translated through originalToNewGuids. If several project TMs
				// match, the last one found wins. A pair with no match is ignored.
				foreach(var pair in serverTMList.GetPrimaryGuids())
				{
					TMProjectInfo existingPIfo = null;
					foreach (TMProjectInfo projTMPI in projectDocument.TMProjectInfos)
					{
						if (!createOfflineTMTBCopies)
						{
							if (pair.Value == projTMPI.Guid && projTMPI.LanguageCode == pair.Key)
								existingPIfo = projTMPI;
						}
						else
						{
							Guid newGuid;
							if (originalToNewGuids.TryGetValue(pair.Value, out newGuid) && newGuid == projTMPI.Guid && projTMPI.LanguageCode == pair.Key)
								existingPIfo = projTMPI;
						}
					}
					if (existingPIfo != null)
						ProjectTMManager.Instance.SetPrimary(existingPIfo.GlobalInfo, pair.Key);
				}
				// Uses the same matching as the primary loop above, for master TMs.
				foreach (var pair in serverTMList.GetMasterGuids())
				{
					TMProjectInfo existingPIfo = null;
					foreach (TMProjectInfo projTMPI in projectDocument.TMProjectInfos)
					{
						if (!createOfflineTMTBCopies)
						{
							if (pair.Value == projTMPI.Guid && projTMPI.LanguageCode == pair.Key)
								existingPIfo = projTMPI;
						}
						else
						{
							Guid newGuid;
							if (originalToNewGuids.TryGetValue(pair.Value, out newGuid) && newGuid == projTMPI.Guid && projTMPI.LanguageCode == pair.Key)
								existingPIfo = projTMPI;
						}
					}
					if (existingPIfo != null)
						ProjectTMManager.Instance.SetMaster(existingPIfo.GlobalInfo, pair.Key);
				}
			}
		}

		/// <summary>
		/// Adds each published server termbase as a server or local offline termbase, then reorders
		/// the project list so that server termbases come before local ones.
		/// </summary>
		public static void AddTBsToProject(string serverAddress, HeavyResourceInfo[] serverTBList, bool createOfflineTMTBCopies, ProjectDocument projectDocument, IProgressContext progress)
		{
			if (!projectDocument.IsLocalCopyProject)
				throw new InvalidOperationException();

			var serverTermbaseManager = RemotingObjectFactory.GetServerTermbaseManager(serverAddress, RemotingGuiBehavior.Default);
			// Published lists the termbases the server still offers; the others are counted as
			// missing below.
			var serverTBInfos = ByteBuffer.CreateAndCompactLoad(serverTermbaseManager.GetTBInfos(serverTBList.GetGuids()), b => new TBServerInfos(b));

			var missingTBs = false;
			TBProjectInfoCollection tbProjectInfos = projectDocument.TBProjectInfos;
			Dictionary<Guid, Guid> originalToNewGuids = new Dictionary<Guid, Guid>();
			foreach (var tb in serverTBList)
			{
				if (!serverTBInfos.Published.Contains(tb.Guid))
				{
					missingTBs = true;
					continue;
				}

				// The metadata is adjusted for this server address before it is registered
				// locally.
				var globalInfo = serverTBInfos.GlobalInfos.FindByGuid(tb.Guid);
				TermbaseManager.UpdateRemoteGlobalInfoForLocalRegistration(globalInfo, serverAddress);

				// QTerm termbases, termbases not available offline, and all termbases when offline
				// copies are not requested are registered directly from the server.
				if (!createOfflineTMTBCopies || globalInfo.IsQTerm || !globalInfo.AvailableOffline)
				{
					TBFunctions.Registry.RegisterResource(globalInfo);
					TBProjectInfo pTBI = TBProjectInfo.CreateNewBasedOnGlobalInfo("", "", globalInfo, tb.LanguageCode, tb.Rank, tb.IsPrimary);
					// The filter is copied from the first list entry with this GUID.
					pTBI.FilterGuid = serverTBList.First(i => i.Guid == globalInfo.Guid).FilterGuid;
					tbProjectInfos.Add(pTBI);
					originalToNewGuids.Add(globalInfo.Guid, globalInfo.Guid);
				}
				else
				{
					bool foundLocal = false;
					// Reuses the first registered local termbase whose OriginalGuid is the server
					// GUID, instead of downloading it again.
					foreach (TBGlobalInfo localGlobalInfo in TBFunctions.Registry.GetAllInfos())
					{
						if (localGlobalInfo.TBType == TBType.Local && localGlobalInfo.OriginalGuid == globalInfo.Guid)
						{
							foundLocal = true;
							originalToNewGuids.Add(globalInfo.Guid, localGlobalInfo.Guid);
							TBProjectInfo pTBI = TBProjectInfo.CreateNewBasedOnGlobalInfo("", "", localGlobalInfo, tb.LanguageCode, tb.Rank, tb.IsPrimary);
							pTBI.FilterGuid = serverTBList.First(i => i.Guid == globalInfo.Guid).FilterGuid;
							tbProjectInfos.Add(pTBI);
							break;
						}
					}
					if (!foundLocal)
					{
						progress.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ServerProjectImport.DownloadingTB"), globalInfo.Name));

						// The download job is awaited synchronously before OfflineTBInfo is read.
						var offlineTermbase = new DownloadTBFromServerController(null, globalInfo);
						ClientJobManager.Instance.RegisterLocalJob(offlineTermbase, false);
						ClientJobManager.Instance.WaitForJobToFinish(offlineTermbase.JobInfo.JobId, true, false);
						originalToNewGuids.Add(globalInfo.Guid, offlineTermbase.OfflineTBInfo.Guid);
						// The downloaded copy gets rank 0 instead of tb.Rank, so its final
						// position comes from the sort and rank recalculation below.
						var newInfo = TBProjectInfo.CreateNewBasedOnGlobalInfo("", "", offlineTermbase.OfflineTBInfo, tb.LanguageCode, 0, tb.IsPrimary);
						newInfo.FilterGuid = serverTBList.First(i => i.Guid == globalInfo.Guid).FilterGuid;
						tbProjectInfos.Add(newInfo);
					}
				}
			}

			if (missingTBs)
				progress.LogWarning(RentaZoResourceManager.Instance.GetString("Project.TBNoLongerRegisteredOnServer"));

			// The sort puts server termbases before local ones and then orders by rank. For
			// example, server rank 2, local rank 0 and server rank 1 become server 1, server 2,
			// local 0.
			var tmpSortedTbList = tbProjectInfos.Cast<TBProjectInfo>().OrderBy(x => x, new FuncIComparer<TBProjectInfo>((a, b) =>
			{
				//server termbases come before local termbases; if both are local or both are server, the rank decides
				if (a.GlobalInfo.IsLocal() != b.GlobalInfo.IsLocal())
				{
					if (!a.GlobalInfo.IsLocal())
						return -1;
					else
						return 1;
				}
				else
				{
					return a.Rank.CompareTo(b.Rank);
				}
			})).ToList();
			// The collection is emptied and refilled so that it keeps its own type while taking
			// the sorted order.
			tbProjectInfos.Clear();
			foreach (var pi in tmpSortedTbList)
				tbProjectInfos.Add(pi);
			// Ranks are recalculated after reordering and before the infos are handed to
			// ProjectTBManager.
			TBRankHelper.RecalculateRanks(tbProjectInfos); //just to be safe
			ProjectTBManager.Instance.SetProjectInfos(tbProjectInfos, false);
		}

		/// <summary>
		/// Registers the server corpora named in the list and adds them to the project's corpus
		/// settings.
		/// </summary>
		public static void AddLiveDocsToProject(string serverUrl, HeavyResourceInfo[] serverLiveDocsList, ProjectDocument projectDocument, IProgressContext progress)
		{
			if (!projectDocument.IsLocalCopyProject)
				throw new InvalidOperationException();

			List<RentaZo.ReferenceDocuments.Common.CorpusInfo> corpusInfos =
				ClientCorpusManager.Instance.GetCorpusInfos(serverUrl, serverLiveDocsList.GetGuids());
			// Comparing counts is the only check for corpora that have disappeared. One warning
			// covers all of them.
			if (corpusInfos.Count != serverLiveDocsList.Length)
			{
				progress.LogWarning(RentaZoResourceManager.Instance.GetString("Project.RDNoLongerRegisteredOnServer"));
			}
			foreach (var corpusInfo in corpusInfos)
			{
				// Each corpus is registered with the client manager before the project references
				// it, and AddOrModifyCorpus updates corpora that are already present.
				ClientCorpusManager.Instance.RegisterCorpus(corpusInfo);
				projectDocument.RDProjectInfos.AddOrModifyCorpus(corpusInfo);
			}
			// The whole RDProjectInfos collection is pushed to the corpus manager once, after
			// every corpus is in place.
			ClientCorpusManager.Instance.SetProjectParams(projectDocument.ProjectGuid, projectDocument.RDProjectInfos, projectDocument.CorpusSettingsManager, projectDocument.GetUserNamePovider(), false, false);
		}

		/// <summary>
		/// Refreshes the local copies of server light resources, then replaces the project's
		/// references to them by resource type.
		/// </summary>
		public static void AddLightResToProject(ProjectDocument projectDocument, string serverUrl, ServerProjectResourceInfo[] serverLightResourceList)
		{
			if (!projectDocument.IsLocalCopyProject)
				throw new InvalidOperationException();

			// Groups entries by type name so that each type is updated in one synchronous call
			// before it is referenced. For example, two SegRules entries and one LQA entry give
			// two calls.
			var dict = serverLightResourceList.GroupBy(i => i.ResourceTypeName).ToDictionary(g => g.Key, g => g.Select(i => new ResourceRef(serverUrl, i.ResourceGuid, i.Primary, null, false)).ToList());
			foreach (var pair in dict)
			{
				RemoteResourceUpdater.UpdateResourcesSync(pair.Value, pair.Key, true, false);
			}

			// Saving is blocked during the many collection edits. The finally block re-enables it
			// and autosaves once, even if an exception is thrown.
			projectDocument.blockSaving = true;
			try
			{
				// The first entry for an ObjectId clears that object's existing resources, and
				// later entries for the same object are added beside it. This lets several
				// VeldeVik or IgnoreLists resources belong to one object.
				var updatedAutoRuleObjectIds = new HashSet<string>();
				var updatedIgnoreListObjectIds = new HashSet<string>();

				bool hetNtUpdated = false;

				foreach (var resInfo in serverLightResourceList)
				{
					switch (resInfo.ResourceTypeName)
					{
						case "SegRules":
							// Each SegRules entry clears its object first, so with two entries for
							// one object only the last one remains.
							projectDocument.SegmentationRuleResources.RemoveAndCloseResourcesOfObject(resInfo.ObjectId);
							var segrule = new ResourceRef(serverUrl, resInfo.ResourceGuid, resInfo.Primary, null, false);
							projectDocument.SegmentationRuleResources.AddToProject(segrule, resInfo.ObjectId);
							break;
						case "VeldeVik":
							if (updatedAutoRuleObjectIds.Add(resInfo.ObjectId))
							{
								projectDocument.VeldeViklationRuleResources.RemoveAndCloseResourcesOfObject(resInfo.ObjectId);
							}
							ResourceRef autorule = new ResourceRef(serverUrl, resInfo.ResourceGuid, resInfo.Primary, null, false);
							projectDocument.VeldeViklationRuleResources.AddToProject(autorule, resInfo.ObjectId);
							break;
						case "NonTrans":
							// NonTrans resources are cleared once for the whole project, and every
							// entry is then added without an ObjectId.
							if (!hetNtUpdated)
							{
								projectDocument.NonTranslatableRuleResources.RemoveAndCloseAllResources();
								hetNtUpdated = true;
							}
							ResourceRef hetNt = new ResourceRef(serverUrl, resInfo.ResourceGuid, resInfo.Primary, null, false);
							projectDocument.NonTranslatableRuleResources.AddToProject(hetNt);
							break;
						case "TMSettings":
							var tmSettings = new ResourceRef(serverUrl, resInfo.ResourceGuid, resInfo.Primary, null, false);
							projectDocument.TMSettingsResources.RemoveAndCloseResourcesOfObject(resInfo.ObjectId);
							projectDocument.TMSettingsResources.AddToProject(tmSettings, resInfo.ObjectId);
							break;
						case "CorpusSettings":
							var rdSettings = new ResourceRef(serverUrl, resInfo.ResourceGuid, resInfo.Primary, null, false);
							projectDocument.CorpusSettingsResources.RemoveAndCloseResourcesOfObject(resInfo.ObjectId);
							projectDocument.CorpusSettingsResources.AddToProject(rdSettings, resInfo.ObjectId);
							break;
						case "QASettings":
							projectDocument.QAConfigResources.RemoveAndCloseResourcesOfObject(resInfo.ObjectId);
							var qaSettings = new ResourceRef(serverUrl, resInfo.ResourceGuid, resInfo.Primary, null, false);
							projectDocument.QAConfigResources.AddToProject(qaSettings, resInfo.ObjectId);
							break;
						case "PathRules":
							projectDocument.ExportPathRuleResources.RemoveAndCloseResourcesOfObject(resInfo.ObjectId);
							var pathRule = new ResourceRef(serverUrl, resInfo.ResourceGuid, resInfo.Primary, null, false);
							projectDocument.ExportPathRuleResources.AddToProject(pathRule, resInfo.ObjectId);
							break;
						case "IgnoreLists":
							if (updatedIgnoreListObjectIds.Add(resInfo.ObjectId))
							{
								projectDocument.IgnoreListsResources.RemoveAndCloseResourcesOfObject(resInfo.ObjectId);
							}
							ResourceRef ignoreList = new ResourceRef(serverUrl, resInfo.ResourceGuid, resInfo.Primary, null, false);
							projectDocument.IgnoreListsResources.AddToProject(ignoreList, resInfo.ObjectId);
							break;
						case "LQA":
							// LQA and FontSubstitution clear all their resources on each entry, so
							// only the last entry of each type in the list remains. Type names
							// that no case matches are ignored.
							projectDocument.LQAModelResources.RemoveAndCloseAllResources();
							ResourceRef lqaRes = new ResourceRef(serverUrl, resInfo.ResourceGuid, resInfo.Primary, null, false);
							projectDocument.LQAModelResources.AddToProject(lqaRes);
							break;
						case "FontSubstitution":
							projectDocument.FontSubstitutionResources.RemoveAndCloseAllResources();
							ResourceRef fontCombinationRef = new ResourceRef(serverUrl, resInfo.ResourceGuid, resInfo.Primary, null, false);
							projectDocument.FontSubstitutionResources.AddToProject(fontCombinationRef);
							break;
					}


				}
			}
			finally
			{
				projectDocument.blockSaving = false;
				projectDocument.AutoSave();
			}
		}
	}
}
