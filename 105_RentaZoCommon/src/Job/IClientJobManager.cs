using System;
using Bridarix.Utils.Threading;
using Bridarix.Utils.Serialization;

namespace RentaZo.Common.Job
{
    /// <summary>
    /// Gives the new state to subscribers, for example to persist it so the job can be resumed.
    /// </summary>
    public delegate void ResumableJobStateChangedDelegate(Guid jobId, ResumableJobStateBase newState);
    public delegate void ResumableJobStateChangedDelegateOld(Guid jobId, ResumableJobStateBaseOld newState);

    public interface IResumableJobOld : IJob, IJobInfoProvider, IDisposable
    {
        /// <summary>
        /// A flag if the status can be resend properly
        /// </summary>
        bool JobIsNotResumable { get; set; }

        /// <summary>
        /// Fired when the user pauses the job. 
        /// </summary>
        /// <remarks>
        /// It will only happen at phase boundaries. The event should be a request, often the one that causes the pause was
        /// issued at a time when resume was not yet possible, so we use events and pause at the right time.
        /// use this event, if the job defines phases and it can pause at the boundaries of phases.
        /// </remarks>
        event ResumableJobStateChangedDelegateOld ResumableJobStateChanged;
    }

}
