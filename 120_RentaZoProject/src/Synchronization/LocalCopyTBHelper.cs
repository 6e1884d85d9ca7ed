using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ProjectSync;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common;
using RentaZo.Project.Logic;
using RentaZo.Project.Synchronization;
using RentaZo.Project;

namespace RentaZo.Project.Synchronization {
	/// <summary>
	/// Tool classs for helping the process of re-downloading termbases of the project from the linked server.
	/// </summary>
	internal class LocalCopyTBHelper {
		/// <summary>
		/// Determines whether you want TB samples for not published (and 
		/// thus not downloadable) term bases.
		/// </summary>
		private bool createOfflineTMTBCopies;

		private IProgressContext progress;
		private ProjectDocument projectDocument;

		/// <summary>
		/// If true, the currently attached termbases are removed.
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
		/// then when an unpublished term base is contained by the project, an empty temporary 
		/// offline TB is created instead, with the server guid</param>
		/// <param name="removeExistingResourcesBeforeUpdate">
		/// 
		/// If true, the currently attached termbases are removed.
		/// 
		/// </param>
		/// <param name="progress">Context of the progress bar while importing the project</param>
		public LocalCopyTBHelper(string serverAddress, ProjectDocument projectDocument,
			LocalCopyResourceSyncProxy resourceProxy, bool createOfflineTMTBCopies,
			bool removeExistingResourcesBeforeUpdate, IProgressContext progress) {
			this.serverAddress = serverAddress;
			this.projectDocument = projectDocument;
			this.resourceProxy = resourceProxy;
			this.createOfflineTMTBCopies = createOfflineTMTBCopies;
			this.removeExistingResourcesBeforeUpdate = removeExistingResourcesBeforeUpdate;
			this.progress = progress;
		}

		/// <summary>
		/// Re-adds the deleted term bases that were linked from the server.
		/// </summary>
		/// <exception cref="InvalidOperationException">The project is not a local copy project.</exception>
		public void AddTBsToProject(IJob parentJob) {
			if (!projectDocument.IsLocalCopyProject) {
				throw new InvalidOperationException();
			}
			// The server list is fetched before existing resources are removed, so a failing
			// download leaves the project's current termbases attached.
			List<ServerProjectTermBaseSyncInfo> serverTBsToDownload = resourceProxy.DownloadTBs();
			if (removeExistingResourcesBeforeUpdate) {
				this.removeTBsFromProject();
			}
			// A null or empty server list skips registration and sorting, so with removal enabled
			// the project ends up with no server termbases at all.
			if (serverTBsToDownload != null && serverTBsToDownload.Count > 0) {
				registerTBs(serverTBsToDownload, parentJob);
				sortTBs();
			}
		}

		/// <summary>
		/// Adds term bases to the project.
		/// </summary>
		/// <param name="tbs">Term bases to add</param>
		/// <returns>A dictionary between the server guids of the term bases and the guids of the local term bases.</returns>
		private Dictionary<Guid, Guid> registerTBs(IEnumerable<ServerProjectTermBaseSyncInfo> tbs, IJob parentJob) {
			bool hasUnpublishedItem = false;
			TBProjectInfoCollection localList = projectDocument.TBProjectInfos;
			Dictionary<Guid, Guid> remoteLocalGuidPairs = new Dictionary<Guid, Guid>();
			// Maps a target language to the server guid of the last primary termbase seen for it,
			// so at most one primary survives per language.
			Dictionary<string, Guid> primaryTBExists = new Dictionary<string, Guid>();
			foreach (ServerProjectTermBaseSyncInfo tb in tbs) {
				if (!tb.IsPublished) {
					hasUnpublishedItem = true;
					continue;
				}
				if (tb.IsPrimary) {
					primaryTBExists[tb.TargetLanguage] = tb.GlobalInfo.Guid;
				}
				// Decide whether we need to download (sample) data from the server to the local copy. 
				// We will if there is no such file.
				bool tbTargetLangExistsAmongSourceTMTargetLangs = projectDocument.TranslationInfos.Any(
					x => x.TargetLangCode == tb.TargetLanguage);

				TBGlobalInfo globalInfo = tb.GlobalInfo;
				globalInfo.Url = this.serverAddress;
				globalInfo.Type = ResourceType.Remote;

				// Any one of these conditions keeps the server termbase as a remote reference
				// instead of a local sample: offline copies not wanted, a QTerm base, a target
				// language no translation uses, or no offline availability.
				if (!createOfflineTMTBCopies
					|| globalInfo.IsQTerm
					|| !tbTargetLangExistsAmongSourceTMTargetLangs
					|| !globalInfo.AvailableOffline) {
					TBProjectInfo tbInfo = this.createTBProjectInfo(globalInfo, tb.TargetLanguage, tb.Rank, tb.IsPrimary, tb.ExcludeFromQA);
					tbInfo.FilterGuid = tb.FilterId;
					localList.Add(tbInfo);
					// A server termbase listed for several target languages is added once per
					// language, but only its first mapping is recorded.
					if (!remoteLocalGuidPairs.ContainsKey(globalInfo.Guid)) {
						remoteLocalGuidPairs.Add(globalInfo.Guid, globalInfo.Guid);
					}
				} else {
					bool tbTargetLanguageExists = false;
					// Now, try to get the existing sample TB.
					foreach (TBGlobalInfo item in TBFunctions.Registry.GetAllInfos()) {
						// Reuses a sample termbase already on this machine whose original guid is
						// the server guid, so no second download happens.
						if (item.TBType == TBType.Offline && item.OriginalGuid == globalInfo.Guid) {
							tbTargetLanguageExists = true;
							if (!remoteLocalGuidPairs.ContainsKey(globalInfo.Guid)) {
								remoteLocalGuidPairs.Add(globalInfo.Guid, item.Guid);
							}
							TBProjectInfo tbInfo = this.createTBProjectInfo(item, tb.TargetLanguage, tb.Rank, tb.IsPrimary, tb.ExcludeFromQA);
							tbInfo.FilterGuid = tb.FilterId;
							localList.Add(tbInfo);
							break;
						}
					}
					if (!tbTargetLanguageExists) {
						progress.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString(
							"ServerProjectImport.DownloadingTB"), globalInfo.Name));
						//Download the TB sample
						DownloadTBFromServerController downloadTB = new DownloadTBFromServerController(null, globalInfo);
						// Blocks until the download job finishes; OfflineTBInfo is read right
						// after and must be set by then.
						ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(parentJob, downloadTB, true, false, false);
						if (!remoteLocalGuidPairs.ContainsKey(globalInfo.Guid)) {
							remoteLocalGuidPairs.Add(globalInfo.Guid, downloadTB.OfflineTBInfo.Guid);
						}

						// A freshly downloaded sample keeps the server rank; sortTBs
						// recalculates ranks afterwards.
						TBProjectInfo tbInfo = this.createTBProjectInfo(downloadTB.OfflineTBInfo, tb.TargetLanguage, tb.Rank, tb.IsPrimary, tb.ExcludeFromQA);
						tbInfo.FilterGuid = tb.FilterId;
						localList.Add(tbInfo);
					}
				}
			}

			// Also visits termbases that were already in the project; a primary whose guid differs
			// from the recorded server guid for its language loses the flag. A sample copy is
			// matched through the local guid mapped from that server guid.
			foreach (TBProjectInfo info in localList) {
				Guid primaryTBForTarget;
				Guid localPrimaryTB;

				if (info.IsPrimary && primaryTBExists.TryGetValue(info.TargetLanguage, out primaryTBForTarget)) {
					if (primaryTBForTarget != info.Guid
						&& !(remoteLocalGuidPairs.TryGetValue(primaryTBForTarget, out localPrimaryTB) && localPrimaryTB == info.Guid)) {
						info.IsPrimary = false;
					}
				}
			}

			if (hasUnpublishedItem) {
				progress.LogWarning(RentaZoResourceManager.Instance.GetString("Project.TBNoLongerRegisteredOnServer"));
			}
			return remoteLocalGuidPairs;
		}

		/// <summary>
		/// Creates TBProjectInfo from tbGlobalInfo, targetLang, rank and isPrimary
		/// </summary>
		/// <param name="tbGlobalInfo">TB global info</param>
		/// <param name="targetLang">Target language</param>
		/// <param name="rank">Rank</param>
		/// <param name="isPrimary">Is primary</param>
		/// <returns>The created TBProjectInfo</returns>
		private TBProjectInfo createTBProjectInfo(TBGlobalInfo tbGlobalInfo, string targetLang, int rank, bool isPrimary, bool excludeFromQA) {
			return TBProjectInfo.CreateNewBasedOnGlobalInfo(string.Empty, string.Empty, tbGlobalInfo, targetLang, rank, isPrimary, excludeFromQA);
		}

		/// <summary>
		/// Remote and sample termbases come before local ones, each group kept in rank order, and
		/// ranks are then renumbered from the new order.
		/// </summary>
		private void sortTBs() {

			List<TBProjectInfo> hits = projectDocument.TBProjectInfos.Cast<TBProjectInfo>()
										 .OrderBy(x => x, new FuncIComparer<TBProjectInfo>(compareTBs))
										 .ToList<TBProjectInfo>();

			TBProjectInfoCollection tbInfos = new TBProjectInfoCollection();
			foreach (TBProjectInfo hit in hits) {
				tbInfos.Add(hit);
			}

			// The whole sorted collection replaces the project's list through the manager instead
			// of being reordered in place.
			ProjectTBManager.Instance.SetProjectInfos(tbInfos, false, null);

			TBRankHelper.RecalculateRanks(projectDocument.TBProjectInfos);
		}

		/// <summary>
		/// Termbases with equal locality compare by rank; a local one sorts after a non-local one.
		/// </summary>
		private int compareTBs(TBProjectInfo a, TBProjectInfo b) {
			if (a.GlobalInfo.IsLocal() == b.GlobalInfo.IsLocal()) {
				return a.Rank.CompareTo(b.Rank);
			} else if (a.GlobalInfo.IsLocal()) {
				return 1;
			} else {
				return -1;
			}
		}

		private void removeTBsFromProject() {
			// Values concermd with:
			// -server
			// -TB orr Sample TB
			List<TBProjectInfo> hitsToDelete = ( from x in projectDocument.TBProjectInfos.Cast<TBProjectInfo>()
												 where ( x.GlobalInfo.Type == ResourceType.Offline || x.GlobalInfo.Type == ResourceType.Remote ) && x.GlobalInfo.Url == projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName
												 select x ).ToList();

			foreach (TBProjectInfo hit in hitsToDelete) {
				ProjectTBManager.Instance.RemoveFromProject(hit.GlobalInfo, string.Empty);
			}
		}

	}
}
