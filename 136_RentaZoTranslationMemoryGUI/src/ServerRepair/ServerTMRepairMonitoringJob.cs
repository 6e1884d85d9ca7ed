/*
 * Client job that starts a full check and repair of one server TM and blocks until that server job
 * finishes. DoJob calls startServerJob, which sets the description and three-step progress and
 * asks the server to begin the repair. The returned server job id goes to
 * RegisterServerJobAndWaitForFinish, whose result is stored before the onFinished hook runs.
 */
using System;
using System.Text;
using RentaZo.Common.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common;
using Bridarix.Utils.Application;
using Bridarix.Utils.Serialization;
using RentaZo.Common.Remoting;

namespace RentaZo.TranslationMemory.GUI.ServerRepair
{
	/// <summary>
	/// JOB: egy szerver teljes memóriáját ellenõrzi és kijavítja. 
	/// </summary>
	class ServerTMRepairMonitoringJob : SimpleClientJobBase
	{
		#region ctor
		public ServerTMRepairMonitoringJob(string serverUrl, Guid tmGuid)
		{
			// Guid.Empty is rejected with ArgumentNullException even though a Guid cannot be null;
			// a null or empty URL is rejected the same way.
			if (tmGuid == Guid.Empty) { throw new ArgumentNullException("tmGuid"); }
			if (string.IsNullOrEmpty(serverUrl)) { throw new ArgumentNullException("serverUrl"); }

			this.serverUrl = serverUrl;
			this.tmGuid = tmGuid;
		}
		#endregion


		Guid tmGuid;
		protected string serverUrl;
		
		/// <summary>
		/// A memória javítását elindító függvény.
		/// </summary>
		protected Guid startServerJob() {
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("RentaZo.TranslationMemory.GUI.ServerRepair.ServerTMRepairMonitoringJob.Description");
			JobInfo.MaxGlobalProgress = 3;
			JobInfo.CurrentGlobalProgress = 0;

			IServerTranslationMemoryManager serverMemoryManager = RemotingObjectFactory.GetServerTranslationMemoryManager(
				serverUrl, RemotingGuiBehavior.Interactive);
			return serverMemoryManager.BeginServerTMRepair(tmGuid);
		}

		protected Guid serverJobId = Guid.Empty;
		protected object serverJobResult;
		public override void DoJob() {
			// The server job must be started first, because its id is what the wait call
			// registers.
			serverJobId = startServerJob();
			serverJobResult = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, // ez a job
				serverUrl,
				serverJobId,
				false,
				true,
				true);
			onFinished();
		}

		/// <summary>
		/// Empty by default; it runs after serverJobResult is assigned, so an override can read the
		/// result.
		/// </summary>
		protected virtual void onFinished() {
		}
	}
}
