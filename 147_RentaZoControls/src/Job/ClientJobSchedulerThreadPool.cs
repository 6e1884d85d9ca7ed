using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using System.Threading;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Simple job scheduling on .NET thread pool.
	/// Job will run on the .NET thread pool.
	/// No workload management,
	/// no prioritization,
	/// no non-local job support,
	/// etc.
	/// This class is useful for when
	/// the local embedded rentaZo Server is not running at all
	/// and the UI needs some background jobs to execute.
    /// </summary>
    public class ClientJobSchedulerThreadPool : IClientJobScheduler
    {
        /// <summary>
        /// Gets the instance (there is no point in having more than one thread pool
        /// for the client).
        /// </summary>
        public static ClientJobSchedulerThreadPool Instance = new ClientJobSchedulerThreadPool(); // singleton

        /// <summary>
        /// Schedules the job given. The thread pool will choose when and where
        /// to execute the job.
        /// </summary>
        /// <param name="job">Job to run.</param>
        /// <param name="jobStartInfo">Job start info.</param>
        public void ScheduleJob(IJob job, JobStartInfo jobStartInfo)
        {
            // The second argument to QueueUserWorkItem is ignored by the lambda, which captures
            // job and jobStartInfo directly; the job gets a null second argument and runs with no
            // prioritisation or throttling beyond the pool's own.
            ThreadPool.QueueUserWorkItem(o => { job.Execute(jobStartInfo, null); }, jobStartInfo);
        }
    }
}
