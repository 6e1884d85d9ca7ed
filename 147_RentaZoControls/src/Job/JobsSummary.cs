using System;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// Statuses for a job summary - they are sorted by priority - the error is always more important than the ready.
	/// </summary>
	public class JobsSummary
	{
		/// <summary>
		/// The status of all registered jobs
		/// </summary>
		public enum JobsSummaryStatus
		{
			/// <summary>
			/// Order is by importance: any running job outranks no running job, and within each an
			/// error outranks none.
			/// </summary>
			ReadyOk,
			ReadyError,
			WorkingOk,
			WorkingError
		}

		/// <summary>
		/// Number of jobs registered
		/// </summary>
		public int JobCount { get; internal set; }

		/// <summary>
		/// Number of jobs with error
		/// </summary>
		public int JobsWithErrorCount { get; internal set; }

		/// <summary>
		/// Number of jobs currently running
		/// </summary>
		public int JobsRunningCount { get; internal set; }

		/// <summary>
		/// Returns the status of all registered jobs by checking the number of jobs and the number of jobs with error
		/// </summary>
		public JobsSummaryStatus SummaryStatus
		{
			get
			{
				// Running with errors comes first; e.g. 2 running and 1 failed gives WorkingError.
				if (JobsRunningCount > 0 && JobsWithErrorCount > 0)
				{
					return JobsSummaryStatus.WorkingError;
				}
				if (JobsRunningCount > 0)
				{
					return JobsSummaryStatus.WorkingOk;
				}
				// The JobsRunningCount test is always true at this point, as every positive count
				// has already returned.
				if (JobsRunningCount == 0 && JobsWithErrorCount > 0)
				{
					return JobsSummaryStatus.ReadyError;
				}
				
				return JobsSummaryStatus.ReadyOk;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JobsSummary"/> class.
		/// </summary>
		public JobsSummary()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JobsSummary"/> class.
		/// </summary>
		/// <param name="jobCount">Number of jobs.</param>
		/// <param name="jobsWithErrorCount">Number of jobs with error.</param>
		/// <param name="jobsRunningCount">Number of running jobs.</param>
		public JobsSummary(Int32 jobCount, Int32 jobsWithErrorCount, Int32 jobsRunningCount)
		{
			JobCount = jobCount;
			JobsWithErrorCount = jobsWithErrorCount;
			JobsRunningCount = jobsRunningCount;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>The clone.</returns>
		public JobsSummary Clone()
		{
			return new JobsSummary(JobCount, JobsWithErrorCount, JobsRunningCount);
		}
	}
}
