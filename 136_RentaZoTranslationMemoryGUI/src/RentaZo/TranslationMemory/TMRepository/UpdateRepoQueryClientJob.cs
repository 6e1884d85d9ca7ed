/*
 * Client job that has a server export a repository-sourced server TM and update its repository
 * query with the given options. It is monitored through a resumable base class. The constructor
 * accepts only a server TM that comes from the TM repository, keeps just its guid and the options,
 * and makes the progress form hideable. To resume, createJobState saves the server URL and the
 * server job id, and the nested state class rebuilds the job from them.
 */
using System;
using System.Text;
using Bridarix.Utils.Application;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Common.TMRepository;
namespace RentaZo.TranslationMemory.TMRepository
{
	/// <summary>
	/// Memória frissítése, a reponak megfelelõen
	/// </summary>
	public class UpdateRepoQueryClientJob : ResumableClientJobMonitoringServerJob
	{
		#region ctor
		/// <summary>
		/// The checks run in this order: options, then tmInfo for null, then local TMs, then TMs
		/// not from the repository. Each one throws before any field is assigned.
		/// </summary>
		public UpdateRepoQueryClientJob(string serverUrl, TMGlobalInfo tmInfo, TMRepoQueryUpdateOptions options) : base(serverUrl) {
			if (options == null) { throw new ArgumentNullException("options"); }
			if (tmInfo == null) { throw new ArgumentNullException("tmInfo"); }
			if (tmInfo.IsLocal()) { throw new InvalidOperationException("This operation is valid for server TMs only."); }
			if (!tmInfo.IsTMRepositoryTM) { throw new InvalidOperationException("This operation is valid for server TMs from TM Repository only."); }

			this.options = options;
			// Only the guid is kept, not the TMGlobalInfo object.
			tmGuid = tmInfo.Guid;
			JobInfo.HasNonGradualGlobalProgress = true;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("TM.RepoIntegration.UpdateRepoQueryClientJob.Description");
			GuiContext.MakeProgressFormHideable();
		}
		#endregion


		Guid tmGuid;
		TMRepoQueryUpdateOptions options;

		IServerTranslationMemoryManager _serverTMManager; //csak belsõ használatra; lustán inicializáljuk
		IServerTranslationMemoryManager serverTMManager {//csak belsõ használatra
			get {
				if (_serverTMManager == null) {
					_serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverUrl, RemotingGuiBehavior.Interactive);
				}
				return _serverTMManager;
			}
		}

		protected override Guid startServerJob() {
			// The returned guid is the server job id that the base class monitors and that
			// createJobState saves.
			return serverTMManager.BeginExportTMAndUpdateRepoQuery(tmGuid, options);
		}

		#region for resumable jobs
		[Serializable]
		protected class UpdateRepoQueryClientJobState : ResumableClientJobMonitoringServerJobExJobState
		{
			protected override IResumableJob createJobPrototypeWithThisState() {
				// The rebuilt job gets only what the base constructor takes from the state, so
				// tmGuid and options keep their default values.
				return new UpdateRepoQueryClientJob(this);
			}
		}

		private UpdateRepoQueryClientJob(ResumableClientJobMonitoringServerJobExJobState jobState) : base(jobState) {
		}

		protected override ResumableJobStateBase createJobState() {
			// Only the URL and the server job id are saved, so nothing about the TM or the options
			// survives a resume.
			return new UpdateRepoQueryClientJobState() { ServerUrl = serverUrl, ServerJobId = serverJobId };
		}

		#endregion
	}
}
