/*
 * Base job for taking a resource off a server into a local copy, in three phases: wait for a
 * server job started by the subclass, download its output to a temp file, and run a subclass
 * importer on that file. ExecuteRemoveResourceFromServer must run first. It calls
 * createLocalResource and only then registers the job, whose DoJob fails unless localInfo has been
 * set. Subclasses supply the start of the server job, the importer and the cleanup in
 * afterRemoveFinished.
 */
using System;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	public abstract class RemoveResourceFromServerControllerBase<TResourceInfo, TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
		where TResourceInfo : class
		where TGuiContext : IGuiContext
	{
		#region Constructor and fields

		protected TResourceInfo remoteResourceInfo;
		protected TResourceInfo localInfo;
		protected string serverUrl;
		protected string localFilePath;
		protected long downloadOffset = 0;
		protected bool keepRemoteCopy;

		/// <summary>
		/// Set by beginRemoveFromServer; Guid.Empty means no server job was started.
		/// </summary>
		protected Guid jobIdOnServer = Guid.Empty;

		protected IServerJobManager __serverJobManager;

		protected JobBase importer;		

		protected RemoveResourceFromServerControllerBase(TResourceInfo remoteResourceInfo, string serverUrl)
		{
			// Both the resource info and a non-empty server URL are required.
			if (remoteResourceInfo == null || String.IsNullOrEmpty(serverUrl)) throw new ArgumentNullException();
			this.remoteResourceInfo = remoteResourceInfo;
			this.serverUrl = serverUrl;
			jobInfo.HasNonGradualGlobalProgress = true;
		}

		protected IServerJobManager serverJobManager
		{
			get
			{
			    __serverJobManager ??= ServerJobManagerFactory.GetServerJobManager(serverUrl, RemotingGuiBehavior.Unattended);
			    return __serverJobManager;
			}
		}

		#endregion
		
		#region Member resource called methods

		protected abstract void afterRemoveFinished(bool removeFinishedOk, bool keepRemoteCopy);

		protected abstract void createImporter();
		protected abstract void beginRemoveFromServer();
		protected abstract bool createLocalResource();

		protected abstract Guid LocalResourceGuid { get; }
		protected abstract Guid RemoteResourceGuid { get; }

		#endregion

		#region runner methods
		public override void DoJob()
		{
			if (localInfo == null)
			{
				throw new InvalidOperationException("The local resource should be created by now.");
			}
			
			bool removeFinishedOk = false;
			// One step per completed phase: server job, download and local import.
			jobInfo.MaxGlobalProgress = 3;
			JobInfo.CurrentGlobalProgress = 0;

			beginRemoveFromServer();

			if (jobIdOnServer == Guid.Empty)
			{
				throw new InvalidOperationException("The remove on the server should have been started by now.");
			}

			downloadOffset = 0;

			JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Client, "JobMessage.Phase.WaitingForServer");
			JobInfo.LogInfo(CommonProgressTexts.Started);

			// Use of the remote resource is reported for the length of the server wait and cleared
			// in finally, even if the wait throws.
			RentaZo.Common.ResFx.HeavyResourceUsageStatus.Instance.ReportResourceUse(RemoteResourceGuid, true);
			try
			{
				RentaZo.Controls.Job.ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, jobIdOnServer, false, true, false);
			}
			finally
			{
				RentaZo.Common.ResFx.HeavyResourceUsageStatus.Instance.ReportResourceUse(RemoteResourceGuid, false);
			}

			// A cancel before the import returns without calling afterRemoveFinished, so the
			// subclass cleanup never runs.
			if (JobInfo.IsCancelled) return;

			//Server job completed
			JobInfo.LogInfo(CommonProgressTexts.FinishedOk);

			JobInfo.CurrentProgress = 0;
			jobInfo.CurrentGlobalProgress++;

			JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Client, "JobManagement.Phase.DownloadBeforeRemove");
			JobInfo.LogInfo(CommonProgressTexts.Started);

			// The temp file lives only for this block, so the download, the importer and
			// afterRemoveFinished all run inside it.
			using (TempPathHelper.GetTempFileForScope(out localFilePath))
			{
				RentaZo.Controls.Utils.ClientUploaderDownloader.DownloadFile(serverUrl, jobIdOnServer, localFilePath, this.jobInfo, false);

				JobInfo.LogInfo(CommonProgressTexts.FinishedOk);

				JobInfo.CurrentProgress = 0;
				jobInfo.CurrentGlobalProgress++;

				if (JobInfo.IsCancelled) return;

				try
				{
					JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Client, "JobManagement.Phase.LocalProcessDuringRemove");
					JobInfo.LogInfo(CommonProgressTexts.Started);						
					
					createImporter();
					importer.DoJob();

					if (JobInfo.IsCancelled) return;

					jobInfo.CurrentGlobalProgress++;
					JobInfo.LogInfo(CommonProgressTexts.FinishedOk);

					removeFinishedOk = true;
				}
				finally
				{
					// Runs whether the import succeeded or not; removeFinishedOk stays false if
					// the importer throws or the job is cancelled after the import.
					afterRemoveFinished(removeFinishedOk, keepRemoteCopy);
				}
			}
		}

		/// <summary>
		/// Returns false and registers nothing when createLocalResource declines; otherwise the job
		/// is registered as unattended and its task tracker window is shown.
		/// </summary>
		public virtual bool ExecuteRemoveResourceFromServer()
		{
			if (createLocalResource())
			{			
				JobInfo.UnattendedJob = true;
				ClientJobManager.Instance.RegisterLocalJob(this, true);
				Job.TaskTrackerView.ShowTaskTrackerWindow(JobInfo.JobId);
				return true;
			}
			return false;
		}

		#endregion
	}
}
