/*
 * Runs a server job from the client in resumable phases, kept in ResumableContext.JobPhase: phase
 * 0 starts the server job, phase 1 waits for it to finish, and phase 2 marks it done. Every phase
 * change calls SignalStatusChanged. A job rebuilt from a saved state gets back the server URL and
 * job id, so it can skip the start and only wait again.
 */
using System;

using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
	public abstract class ResumableClientJobMonitoringServerJob :
		ClientJobMonitoringServerJob<IGuiContextProgressForm, ResumableContext>, IResumableJob
	{
		protected ResumableClientJobMonitoringServerJob(string serverUrl)
			: base(serverUrl, true)
		{
			ResumableContext.JobPhase = 0;
		}

		public override void DoJob()
		{
			bool newlyStarted = false;

			if (ResumableContext.JobPhase < 1)
			{
				this.serverJobId = startServerJob();
				newlyStarted = true;
				ResumableContext.JobPhase = 1;
				ResumableContext.SignalStatusChanged();
			}

			// Reached both after a fresh start and when resuming at phase 1 with a restored
			// serverJobId.
			if (ResumableContext.JobPhase < 2)
			{
				try
				{
					this.serverJobResult = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(
						this, this.serverUrl, this.serverJobId, false, true, true);

					onFinished();
				}
				catch (JobDoesNotExistException)
				{
					// A missing job is an error only if this run started it. When resuming, the
					// job is treated as already gone, and the phase still moves to 2.
					if (newlyStarted)
					{
						throw;
					}
				}
				ResumableContext.JobPhase = 2;
				ResumableContext.SignalStatusChanged();
			}
		}

		protected abstract ResumableJobStateBase createJobState();

		ResumableJobStateBase IResumableJob.CreateJobState()
		{
			return createJobState();
		}

		[Serializable]
		protected abstract class ResumableClientJobMonitoringServerJobExJobState : ResumableJobStateBase
		{
			public String ServerUrl;
			public Guid ServerJobId;

			protected ResumableClientJobMonitoringServerJobExJobState()
			{
			}
		}

		/// <summary>
		/// The restoring constructor passes a null URL to the base and then overwrites serverUrl
		/// and serverJobId from the saved state.
		/// </summary>
		protected ResumableClientJobMonitoringServerJob(
			ResumableClientJobMonitoringServerJobExJobState jobState)
			: base(null, true)
		{
			if (jobState == null)
			{
				throw new ArgumentNullException("jobState");
			}
			this.serverJobId = jobState.ServerJobId;
			this.serverUrl = jobState.ServerUrl;
		}

		ResumableContext IResumableJob.ResumableContext
		{
			get { return this.ResumableContext; }
			set { this.ResumableContext = value; }
		}
	}
}
