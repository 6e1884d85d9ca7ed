using System;
using System.Windows.Forms;

using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// The older (ResumableJobBaseOld) client job that starts a job on the server and waits for its
	/// result; written from its callers (120's server project statistics and pre-translation
	/// controllers, 136's TM repository jobs). The derived job starts the server job in
	/// startServerJob; the result lands in serverJobResult and onFinished turns it into jobResult.
	/// </summary>
	public abstract class OldClientJobMonitoringServerJob : ResumableJobBaseOld
	{
		protected Form ownerForm;
		protected string serverUrl;
		protected Guid serverJobId = Guid.Empty;
		protected object serverJobResult = null;
		protected object jobResult = null;
		/// <summary>Set by a derived job whose progress window the user may hide while the server works.</summary>
		protected bool canHideProgressF;

		protected OldClientJobMonitoringServerJob(Form ownerForm, string serverUrl)
		{
			if (String.IsNullOrEmpty(serverUrl)) throw new ArgumentNullException("serverUrl");
			this.ownerForm = ownerForm;
			this.serverUrl = serverUrl;
		}

		/// <summary>
		/// Resume path: the server job is already running, so it is only followed.
		/// </summary>
		protected OldClientJobMonitoringServerJob(ClientJobMonitoringServerJobState jobState)
		{
			this.serverUrl = jobState.serverUrl;
			this.serverJobId = jobState.serverJobId;
		}

		public override void DoJob()
		{
			if (serverJobId == Guid.Empty)
				serverJobId = startServerJob();
			serverJobResult = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, serverJobId, false, true, true);
			onFinished();
		}

		/// <summary>
		/// Runs the job under a progress form over ownerForm (registered as a local job) and returns
		/// its result.
		/// </summary>
		public object ExecuteWithProgressForm()
		{
			var executer = new JobWithProgressFormExecuter(JobInfo, ownerForm);
			if (canHideProgressF)
				((IGuiContextProgressForm)executer).MakeProgressFormHideable();
			ClientJobManager.Instance.RegisterLocalJob(this, false);
			executer.ExecuteWithProgressForm(false);
			return jobResult;
		}

		protected abstract Guid startServerJob();

		protected virtual void onFinished()
		{
			jobResult = serverJobResult;
		}

		[Serializable]
		protected abstract class ClientJobMonitoringServerJobState : ResumableJobStateBaseOld
		{
			public string serverUrl;
			public Guid serverJobId;
		}
	}
}
