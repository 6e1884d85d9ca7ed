using RentaZo.Common.Job;
using RentaZo.Controls.Job;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>
	/// In no part: the base of the remote corpus import and export jobs (ImportRemoteReferenceDocsJob.cs,
	/// ExportRemoteReferenceDocsJob.cs), written from their uses. They were written on 105's resumable progress-form job
	/// (ResumableJobWithProgressFormBase, which takes its owner form), and their callers (158's ImportReferenceDocsJob,
	/// ExportReferenceDocsJob and CorpusBatchExportJob) run them as jobs with an execution context; so the members the jobs
	/// take from their base are kept here on the execution-context job: the phase reached (the steps below it are skipped
	/// on a resume), the state reported after each step for whoever keeps it, and the hideable progress form.
	/// </summary>
	public abstract class ResumableJobWithExecutionContext<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>, IResumableJob
		where TGuiContext : IGuiContext
	{
		/// <summary>The last step the job finished (-1: none yet).</summary>
		public int JobPhase = -1;

		public ResumableContext ResumableContext { get; set; }

		/// <summary>Raised with the job's state after each step.</summary>
		public event ResumableJobStateChangedDelegate ResumableJobStateChanged;

		/// <summary>The job's state at this point: what a resumed job is rebuilt from.</summary>
		protected abstract ResumableJobStateBase createJobState();

		ResumableJobStateBase IResumableJob.CreateJobState()
		{
			return createJobState();
		}

		protected void onStatusChanged()
		{
			ResumableJobStateChangedDelegate listeners = ResumableJobStateChanged;
			if (listeners == null)
				return;
			ResumableJobStateBase state = createJobState();
			state.ProgressLog = JobInfo.ProgressLog;
			listeners(JobInfo.JobId, state);
		}

		/// <summary>From here on the user may hide the progress form (when the job runs with one) and let the job go on.</summary>
		protected void canHideProgressForm()
		{
			IGuiContextProgressForm progressContext = GuiContext as IGuiContextProgressForm;
			if (progressContext != null)
				progressContext.MakeProgressFormHideable();
		}
	}
}
