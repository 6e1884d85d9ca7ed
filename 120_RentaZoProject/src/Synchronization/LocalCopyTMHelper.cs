using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ProjectSync;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Security;
using RentaZo.Common.Remoting;
using RentaZo.Project.Logic;
using RentaZo.Project;
using System.Windows.Forms;

namespace RentaZo.Project.Synchronization {
	/// <summary>
	/// Tool classs for helping the process of re-downloading translation memories of the project from the linked server.
	/// </summary>
	internal class LocalCopyTMHelper {
		/// <summary>
		/// Determines whether you want TM samples for not published (and 
		/// thus not downloadable) TMs.
		/// </summary>
		private bool createOfflineTMTBCopies;

		private IProgressContext progress;
		private ProjectDocument projectDocument;

		/// <summary>
		/// If true, the currently attached TMs are removed.
		/// </summary>
		private bool removeExistingResourcesBeforeUpdate;

		private LocalCopyResourceSyncProxy resourceProxy;
		private string serverAddress;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serverAddress">Address of the server</param>
		/// <param name="projectDocument">The project where the operations will take place</param>
		/// <param name="resourceProxy">The proxy to communicate with the server</param>
		/// <param name="createOfflineTMTBCopies">If createOfflineTMTBCopies is true, 
		/// then when an unpublished TM is contained by the project, an empty temporary 
		/// TM is created instead, with the server guid</param>
		/// <param name="removeExistingResourcesBeforeUpdate">If true, the currently attached TMs are removed.</param>
		/// <param name="progress">Context of the progress bar while importing the project</param>
		public LocalCopyTMHelper(string serverAddress, ProjectDocument projectDocument,LocalCopyResourceSyncProxy resourceProxy, bool createOfflineTMTBCopies, bool removeExistingResourcesBeforeUpdate, IProgressContext progress) {
			this.serverAddress = serverAddress;
			this.projectDocument = projectDocument;
			this.resourceProxy = resourceProxy;
			this.createOfflineTMTBCopies = createOfflineTMTBCopies;
			this.removeExistingResourcesBeforeUpdate = removeExistingResourcesBeforeUpdate;
			this.progress = progress;
		}

		/// <summary>
		/// Re-adds the deleted TMs that were linked from the server.
		/// </summary>
		/// <exception cref="InvalidOperationException">The project is not a local copy project.</exception>
		public void AddTMsToProject(IJob parentJob) {
			if (!projectDocument.IsLocalCopyProject) {
				throw new InvalidOperationException();
			}
			// The server list is fetched before removal, so a failing call leaves the current TMs
			// attached.
			List<ServerProjectTranslationMemorySyncInfo> serverTMsToDownload = resourceProxy.DownloadTMs();
			if (removeExistingResourcesBeforeUpdate) {
				this.removeTMsFromProject();
			}
			if (serverTMsToDownload != null && serverTMsToDownload.Count > 0) {
				Dictionary<Guid, Guid> remoteLocalGuidPairs = registerTMs(serverTMsToDownload, parentJob);
				// Primary and master flags are applied only when the project ends up with at least
				// one TM.
				if (projectDocument.TMProjectInfos.Count > 0) {
					setPrimaryTMs(serverTMsToDownload, remoteLocalGuidPairs);
					setMasterTMs(serverTMsToDownload, remoteLocalGuidPairs);
				}
			}
		}

		private void removeTMsFromProject() {
			// Values concermd with:
			// -server
			// -TM orr Sample TM
			List<TMProjectInfo> hitsToDelete = ( from x in projectDocument.TMProjectInfos.Cast<TMProjectInfo>()
												 where ( x.GlobalInfo.Type == ResourceType.Offline || x.GlobalInfo.Type == ResourceType.Remote )
												 && x.GlobalInfo.Url == projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName
												 select x ).ToList();

			foreach (TMProjectInfo hit in hitsToDelete) {
				// Removal is per language code, so a TM attached for several target languages is
				// detached one entry at a time.
				ProjectTMManager.Instance.RemoveFromProject(hit.GlobalInfo, hit.LanguageCode);
			}
		}

		/// <summary>
		/// Adds translation memories to the project, and returns a dictionary between the server guids of TMs and the guids of 
		/// the downloaded local copies. If the project didn't use local copies, then the key and value will be the same for each TM.
		/// </summary>
		/// <param name="tms">Translation memories to add</param>
		private Dictionary<Guid, Guid> registerTMs(List<ServerProjectTranslationMemorySyncInfo> tms, IJob parentJob) {
			// Returns server guid to local guid pairs; for remote references both are the same
			// guid, for sample copies the value is the local sample's guid.
			bool hasUnpublishedItem = false;
			Dictionary<Guid, Guid> remoteLocalGuidPairs = new Dictionary<Guid, Guid>();
			foreach (ServerProjectTranslationMemorySyncInfo tm in tms) {
				if (!tm.IsPublished) {
					hasUnpublishedItem = true;
					continue;
				}
				// Decide whether we need to download (sample) data from the server to the local copy. 
				// We will if there is no such file.
				bool tmTargetLangExistsAmongSourceTMTargetLangs = projectDocument.TranslationInfos.Any(
					x => x.TargetLangCode == tm.LanguageCode);

				TMGlobalInfo globalInfo = tm.GlobalInfo;
				// Published entries without global info are skipped silently and get no mapping.
				if (globalInfo != null) {
					globalInfo.Url = this.serverAddress;
					globalInfo.Type = ResourceType.Remote;

					// A local sample is used only if offline copies are wanted, a translation
					// targets this language, the TM is marked available offline and the server
					// grants the offline download permission for it.
					if (createOfflineTMTBCopies && tmTargetLangExistsAmongSourceTMTargetLangs
						&& globalInfo.AvailableOffline
						&& RemotingObjectFactory.GetAuthorizationManager(serverAddress, RemotingGuiBehavior.NonGui)
						   .HasRight(globalInfo.Guid, TranslationMemoryPCR.Permissions.DownloadForOfflineTranslation)) {
						createTMIfMissing(tm, remoteLocalGuidPairs, parentJob);
					} else {
						this.projectDocument.TMProjectInfos.Add(TMProjectInfo.CreateNewBasedOnGlobalInfo(string.Empty, string.Empty, globalInfo, tm.LanguageCode));
						if (!remoteLocalGuidPairs.ContainsKey(globalInfo.Guid)) {
							remoteLocalGuidPairs.Add(globalInfo.Guid, globalInfo.Guid);
						}
					}
				}
			}
			// The project's TM list is handed to the manager once, after all entries are added.
			ProjectTMManager.Instance.SetProjectInfos(this.projectDocument.TMProjectInfos);
			if (hasUnpublishedItem) {
				progress.LogWarning(RentaZoResourceManager.Instance.GetString("Project.TMNoLongerRegisteredOnServer"));
			}
			return remoteLocalGuidPairs;
		}

		private void createTMIfMissing(ServerProjectTranslationMemorySyncInfo tm, Dictionary<Guid, Guid> remoteLocalGuidPairs, IJob parentJob) {
			bool tmTargetLanguageExists = false;
			// Now, try to get the existing sample TM.
			foreach (TMGlobalInfo item in TMFunctions.Registry.GetAllInfos()) {
				// Reuses an existing sample TM made from this server TM instead of downloading it
				// again.
				if (item.TMType == TMType.Offline && item.OriginalGuid == tm.GlobalInfo.Guid) {
					tmTargetLanguageExists = true;
					if (!remoteLocalGuidPairs.ContainsKey(tm.GlobalInfo.Guid)) {
						remoteLocalGuidPairs.Add(tm.GlobalInfo.Guid, item.Guid);
					}

					this.projectDocument
						.TMProjectInfos
						.Add(TMProjectInfo.CreateNewBasedOnGlobalInfo(string.Empty, string.Empty, item, tm.LanguageCode));

					break;
				}
			}
			if (!tmTargetLanguageExists) {
				createLocalTM(tm, remoteLocalGuidPairs, parentJob);
			}
		}

		private void createLocalTM(ServerProjectTranslationMemorySyncInfo tm, Dictionary<Guid, Guid> remoteLocalGuidPairs,
			IJob parentJob) {
			progress.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString(
				"ServerProjectImport.DownloadingTM"), tm.GlobalInfo.Name));
			DownloadTMFromServerController downloadTMController = new DownloadTMFromServerController(null, tm.GlobalInfo);
			// Blocks until the download job finishes so that OfflineTMInfo can be read.
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(parentJob, downloadTMController, true, false, false);
			// Uses Add without a key check, so a second language entry for the same server TM that
			// reaches here throws on the duplicate key.
			remoteLocalGuidPairs.Add(tm.GlobalInfo.Guid, downloadTMController.OfflineTMInfo.Guid);
			this.projectDocument.TMProjectInfos.Add(TMProjectInfo.CreateNewBasedOnGlobalInfo(string.Empty, string.Empty, downloadTMController.OfflineTMInfo, tm.LanguageCode));
		}

		private void setMasterTMs(IEnumerable<ServerProjectTranslationMemorySyncInfo> serverTMsToDownload, Dictionary<Guid, Guid> remoteLocalGuidPairs) {
			foreach (ServerProjectTranslationMemorySyncInfo tm in serverTMsToDownload.Where(tm => tm.IsMaster)) {
				TMProjectInfo projectInfo = null;
				foreach (TMProjectInfo pi in this.projectDocument.TMProjectInfos) {
					// Without offline copies the project entry carries the server guid; with them
					// the mapped local guid is used instead.
					if (!createOfflineTMTBCopies) {
						if (tm.GlobalInfo.Guid == pi.Guid && pi.LanguageCode == tm.LanguageCode) {
							projectInfo = pi;
						}
					} else {
						// Entries without a mapping, for example an unpublished or info-less entry
						// also flagged as master, are skipped.
						if (tm.GlobalInfo != null && remoteLocalGuidPairs.ContainsKey(tm.GlobalInfo.Guid) && remoteLocalGuidPairs[tm.GlobalInfo.Guid] == pi.Guid && pi.LanguageCode == tm.LanguageCode) {
							projectInfo = pi;
						}
					}
				}

				// When several entries match, the last one found wins; with no match the master
				// flag is skipped.
				if (projectInfo != null) {
					ProjectTMManager.Instance.SetMaster(projectInfo.GlobalInfo, tm.LanguageCode);
				}
			}
		}

		private void setPrimaryTMs(IEnumerable<ServerProjectTranslationMemorySyncInfo> serverTMsToDownload, Dictionary<Guid, Guid> remoteLocalGuidPairs) {
			foreach (ServerProjectTranslationMemorySyncInfo tm in serverTMsToDownload.Where(tm => tm.IsPrimary)) {
				TMProjectInfo projectInfo = null;
				foreach (TMProjectInfo pi in this.projectDocument.TMProjectInfos) {
					if (!createOfflineTMTBCopies) {
						if (tm.GlobalInfo.Guid == pi.Guid && pi.LanguageCode == tm.LanguageCode) {
							projectInfo = pi;
						}
					} else {
						// A primary server TM that was never mapped is skipped.
						if (tm.GlobalInfo != null && remoteLocalGuidPairs.ContainsKey(tm.GlobalInfo.Guid) && remoteLocalGuidPairs[tm.GlobalInfo.Guid] == pi.Guid && pi.LanguageCode == tm.LanguageCode) {
							projectInfo = pi;
						}
					}
				}

				if (projectInfo != null) {
					ProjectTMManager.Instance.SetPrimary(projectInfo.GlobalInfo, tm.LanguageCode);
				}
			}
		}
	}
}
