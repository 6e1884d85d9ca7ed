/*
 * Client job that starts a server job which runs a repository query with the given options into a
 * server TM, and then monitors it through the base class. The base calls startServerJob, which
 * passes the TM guid and the options to the server and returns the server job id. DoJob sets up
 * single-step, non-gradual progress before it hands over to the base. For resuming, createJobState
 * saves the server URL, the TM guid and the server job id, and the nested state class rebuilds a
 * job from them through the private constructor. CreateTM is a separate static helper that creates
 * the server TM the query imports into.
 */
using System;
using System.Text;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common.TMRepository;
using RentaZo.Common.Remoting;
using System.Windows.Forms;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Application;

namespace RentaZo.TranslationMemory.TMRepository
{
	/// <summary>
	/// A szerveren repó memóriából szûrést végrehajtó job. 
	/// </summary>
	public class QueryRepoClientJob : OldClientJobMonitoringServerJob
	{
		#region ctor
		/// <summary>
		/// Only options is checked; a Guid.Empty tmGuid is accepted here.
		/// </summary>
		public QueryRepoClientJob(Form ownerForm, string serverUrl, Guid tmGuid, TMRepoRunQueryOptions options) : base(ownerForm, serverUrl) {
			if (options == null) { throw new ArgumentNullException("options"); }

			this.options = options;
			this.tmGuid = tmGuid;

			JobInfo.HasNonGradualGlobalProgress = true;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("TM.RepoIntegration.QueryRepoClientJob.Description");
			this.canHideProgressF = true;
		}
		#endregion


		TMRepoRunQueryOptions options;
		Guid tmGuid = Guid.Empty;
		IServerTranslationMemoryManager _serverTMManager; //csak belsõ használatra; lustán inicializáljuk
		/// <summary>
		/// Created on first use, usually from startServerJob, and then reused for the lifetime of
		/// this job instance.
		/// </summary>
		IServerTranslationMemoryManager serverTMManager {//csak belsõ használatra
			get {
				if (_serverTMManager == null) {
					_serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverUrl, RemotingGuiBehavior.Interactive);
				}
				return _serverTMManager;
			}
		}

		protected override Guid startServerJob() {
			return serverTMManager.BeginRepoQueryAndImport(tmGuid, options);
		}
		
		public override void DoJob() {
			// The no-progress message and a maximum of 1 are set before base.DoJob, so they are in
			// place before the monitoring begins.
			JobInfo.LogInfoLocalized(ExceptionMessageSources.ProgressUI, "Common.NoProgressAvailable");
			JobInfo.MaxGlobalProgress = 1;

			base.DoJob();

		}
		#region for resumable jobs
		[Serializable]
		protected class QueryRepoClientJobState : ClientJobMonitoringServerJobState
		{
			internal Guid tmGuid;
			protected override IResumableJobOld createJobPrototypeWithThisState()
			{
				// The private constructor builds the job from the state, and the object
				// initializer then copies the saved TM guid. Options are not part of the state, so
				// a resumed job holds none.
				return new QueryRepoClientJob(this) { 
					tmGuid = tmGuid,
				};
			}
		}

		private QueryRepoClientJob(QueryRepoClientJobState jobState)
			: base(jobState) {
		}

		protected override ResumableJobStateBaseOld createJobState() {
			var res = new QueryRepoClientJobState();
			res.serverUrl = serverUrl;
			res.tmGuid = this.tmGuid;

			res.serverJobId = serverJobId;
			return res;
		}

		#endregion

		/// <summary>
		/// Internal client operation for "create TM for repo query and import"
		/// </summary>
		/// <returns>a TM GUID belonging to the server-side TM that has been created</returns>
		public static Guid CreateTM(string serverUrl, TMGlobalInfo tmInfo) {
			var serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverUrl, RemotingGuiBehavior.Interactive);
			// The create request travels as bytes made by ByteBuffer.CompactSaveAndGetBytes, with
			// CreateForRepoQuery set so the server creates the TM for a repository query.
			return serverTMManager.CreateAndPublishTM(ByteBuffer.CompactSaveAndGetBytes(new ServerTMCreateInfo() {
				CreateForRepoQuery = true,
				CreateInfo = new TMCreateInfo(tmInfo)
			}));
		}
	}
}
