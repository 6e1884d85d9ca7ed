/*
 * Serializable job snapshots that rebuild a job: a subclass creates the job, and the base copies
 * in the saved progress log. The newer class also attaches a fresh ResumableContext that runs as
 * resumable.
 */
using System;

namespace RentaZo.Common.Job
{
    /// <summary>
    /// Represents an immutable state of a job
    /// </summary>
    [Serializable]
    public abstract class ResumableJobStateBaseOld
    {
        public JobProgressLog ProgressLog;

        protected abstract IResumableJobOld createJobPrototypeWithThisState();

        public IResumableJobOld GetJobPrototypeWithThisState()
        {
            IResumableJobOld jobPrototype = createJobPrototypeWithThisState();
            // The old variant restores only the progress log, not JobPhase.
            jobPrototype.JobInfo.ProgressLog = this.ProgressLog;

            return jobPrototype;
        }

        public int JobPhase = -1;
    }

    /// <summary>
    /// Represents an immutable state of a job
    /// </summary>
    [Serializable]
    public abstract class ResumableJobStateBase
    {
        public JobProgressLog ProgressLog;

        protected abstract IResumableJob createJobPrototypeWithThisState();

        public IResumableJob GetJobPrototypeWithThisState()
        {
            IResumableJob jobPrototype = createJobPrototypeWithThisState();
            jobPrototype.ResumableContext = new ResumableContext(jobPrototype, runAsResumable: true);
            jobPrototype.JobInfo.ProgressLog = this.ProgressLog;
            // Restores the phase that ResumableContext.SignalStatusChanged recorded, e.g. a state
            // saved at phase 3 resumes with JobPhase 3; a state whose phase was never set carries
            // -1.
            jobPrototype.ResumableContext.JobPhase = this.JobPhase;

            return jobPrototype;
        }

        public int JobPhase = -1;
    }
}
