/*
 * Counts jobs, failed jobs and running jobs, and folds them into one of four summary states. The
 * counts can be set only inside the assembly, and Clone copies all three.
 */
namespace RentaZo.Common.Job {
    #region JobsSummary
	/// <summary>
	/// For listing jobs ...
    /// </summary>
    public class JobsSummary {
        #region status enum
        public enum JobsSummaryStatus {
            ReadyOk = 0,
            ReadyError = 1,
            WorkingOk = 2,
            WorkingError = 3,
        }
        #endregion

        public int JobCount { get; internal set; }
        public int JobsWithErrorCount { get; internal set; }
        public int JobsRunningCount { get; internal set; }

        public JobsSummaryStatus SummaryStatus {
            get {
                // Running decides Working versus Ready, and errors split each case. For example, 2
                // running with 1 error gives WorkingError, 0 running with 3 errors gives
                // ReadyError, and none of either gives ReadyOk. JobCount plays no part.
                if (JobsRunningCount > 0 && JobsWithErrorCount > 0) {
                    return JobsSummaryStatus.WorkingError;
                } else if (JobsRunningCount > 0) {
                    return JobsSummaryStatus.WorkingOk;
                } else if (JobsRunningCount == 0 && JobsWithErrorCount > 0) {
                    return JobsSummaryStatus.ReadyError;
                } else {
                    return JobsSummaryStatus.ReadyOk;
                }
            }
        }

        public JobsSummary() { }
        public JobsSummary(int jobCount, int jobsWithErrorCount, int jobsRunningCount) {
            JobCount = jobCount;
            JobsWithErrorCount = jobsWithErrorCount;
            JobsRunningCount = jobsRunningCount;
        }

        public JobsSummary Clone() {
            return new JobsSummary(JobCount, JobsWithErrorCount, JobsRunningCount);
        }
    }
    #endregion

}
