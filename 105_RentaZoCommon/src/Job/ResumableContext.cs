/*
 * Two IResumableContext implementations: NotResumableContext holds nothing, while ResumableContext
 * wraps a resumable job. On SignalStatusChanged, ResumableContext builds a state snapshot through
 * the job's CreateJobState, stamps it with the job's progress log and the current JobPhase, and
 * passes it with the job id to ResumableJobStateChanged subscribers.
 */
namespace RentaZo.Common.Job
{
	public class NotResumableContext : IResumableContext
	{
		public NotResumableContext()
		{
			/* intentionally left blank */
		}
	}

	public class ResumableContext : IResumableContext
	{
		public ResumableContext(IResumableJob job, bool runAsResumable)
		{
			this.job = job;
			this.JobIsNotResumable = !runAsResumable;
		}

        public void MakeJobNonResumable()
        {
            this.JobIsNotResumable = true;
        }

        public void SignalStatusChanged()
        {
            // No snapshot is built while events are suspended, once the job is marked
            // non-resumable, or when nobody has subscribed.
            if (!this.SuspendStatusChangedEvents && !this.JobIsNotResumable && this.resumableJobStateChanged != null)
            {
                ResumableJobStateBase proto = this.job.CreateJobState();
                proto.ProgressLog = this.job.JobInfo.ProgressLog;
                proto.JobPhase = this.JobPhase;
                this.resumableJobStateChanged(this.job.JobInfo.JobId, proto);
            }
        }

        public bool JobIsNotResumable { get; private set; }

        public bool SuspendStatusChangedEvents { get; set; }

        public event ResumableJobStateChangedDelegate ResumableJobStateChanged
        {
            add { resumableJobStateChanged += value; }
            remove { resumableJobStateChanged -= value; }
        }

        private readonly IResumableJob job;
        private ResumableJobStateChangedDelegate resumableJobStateChanged;

        public int JobPhase = -1;
    }
}
