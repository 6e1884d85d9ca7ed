/*
 * Starts a server-side job that locks or unlocks segments, either in the selected documents or in
 * every document of the project, and lets the base monitoring job follow it. The constructor gets
 * the remote project manager for the server URL and picks the lock or the unlock progress title
 * from LockSegments. startServerJob builds the list of document guids and sends every lock/unlock
 * setting in one request. It returns the server job id, which the monitoring base then tracks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject.LockUnlockSegments
{
	public class ServerLockUnlockJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
	{
		private ServerProjectDocument projectDocument;
		private LockUnlockSettings settings;
		private IServerProjectManager serverProjectManager;

		public ServerLockUnlockJob(ServerProjectDocument projectDocument, LockUnlockSettings settings) 
			: base(projectDocument.ServerURLForServerProject, true)
		{
			this.projectDocument = projectDocument;
			this.settings = settings;
			serverProjectManager = RemotingObjectFactory.GetServerProjectManager(this.serverUrl);
			this.JobInfo.Description = settings.LockSegments ? RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.Lock.ProgressTitle")
				: RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.Unlock.ProgressTitle");
		}

		protected override Guid startServerJob()
		{
			// The selection is always read first, even for project scope, where it is then
			// replaced; the keys of the returned dictionary are used as the document guids.
			var selectedDocumentGuids = new List<Guid>(this.projectDocument.DocumentControl.GetSelectedDocOrDivisionNames(true).Keys);
			if (settings.Scope == Scope.Project)
			{
				// For Scope.Project, every document in the project's detailed info is sent,
				// whatever the user selected.
				selectedDocumentGuids = new List<Guid>(this.projectDocument.ServerProjectDetailedInfo.Documents.Select(x => x.DocumentGuid));
			}

			return serverProjectManager.BeginLockUnlock(this.projectDocument.ServerProjectGuid, new LockUnlockSegmentsRequest()
			{
				DocumentGuids = selectedDocumentGuids,
				ConditionalLock = this.settings.ConditionalLock,
				LockSegments = this.settings.LockSegments,
				LockUnlockConfirmed = this.settings.LockUnlockConfirmed,
				LockUnlockPreTranslated = this.settings.LockUnlockPreTranslated,
				LockUnlockProofread = this.settings.LockUnlockProofread,
				LockUnlockReviewer1Confirmed = this.settings.LockUnlockReviewer1Confirmed,
				DifferentLanguageMinSegmentLength = this.settings.DifferentLanguageMinSegmentLength,
				LockUnlockDifferentLanguage = this.settings.LockUnlockDifferentLanguage
			});
		}
	}
}
