namespace RentaZo.Common.Job
{
	/// <summary>
	/// Job that is prepared to be able to serialize and deserialize its state
	/// </summary>
	public abstract class ResumableJobBase : JobBase, IResumableJob
	{
		/// <summary>
		/// If is set to true then this job cannot be resumed, even if the implementation can serialize its state.
		/// 
		/// This flag is needed due to compatibility issues on the network, because a ResourceJob isn't
		/// resumable because of network incompatibility earlier than 3.0.4022
		/// </summary>
		public bool JobIsNotResumable { get; set; }

		/// <summary>
		/// -1 until the job sets a phase; copied into every state report.
		/// </summary>
		public int JobPhase = -1;

		private ResumableJobStateChangedDelegate stateChangedHandlers;

		/// <summary>
		/// Create a new job state that describe the current job.
		/// Don't set the properties that are provided by the job itself
		/// </summary>
		protected abstract ResumableJobStateBase createJobState();

		ResumableJobStateBase IResumableJob.CreateJobState() { return createJobState(); }

		public ResumableContext ResumableContext { get; set; }

		public override void Cancel() 
		{
			base.Cancel();
			// A cancelled job that stays suspended reports its state, so listeners see the change.
			if (JobInfo.IsSuspended) // the job was suspended and is still suspended
			{
				onStatusChanged();
			}
		}

		/// <summary>
		/// The state is built only when someone is subscribed, as createJobState may be costly.
		/// </summary>
		protected void onStatusChanged()
		{
			ResumableJobStateChangedDelegate handlers = stateChangedHandlers;
			if (handlers != null)
			{
				ResumableJobStateBase jobState = createJobState();

				jobState.ProgressLog = JobInfo.ProgressLog;

				jobState.JobPhase = JobPhase;

				handlers(JobInfo.JobId, jobState);
			}
		}

		public event ResumableJobStateChangedDelegate ResumableJobStateChanged
		{
			add 
			{
				lock(this)
				{
					stateChangedHandlers += value;
				}
			}
			remove
			{
				lock(this)
				{
					stateChangedHandlers -= value;
				}
			}
		}
	}
}
