using System;
using Bridarix.Utils.Threading;
using Bridarix.Utils.Serialization;

namespace RentaZo.Common.Job
{
	public delegate void JobChangedDelegate(JobInfo jobInfo);

	/// <summary>
	/// Provides methods for the management of local and remote jobs.
	/// </summary>
	public interface IClientJobManager
	{
		/// <summary>
		/// Registers a delegate for job change event handling. If the job is ended, the delegate is automatically removed.
		/// NOTE: the delegate will be executed in the Gui thread, there is no need for locking 
		/// </summary>
		void SubsribeToJobChange(Guid jobId, JobChangedDelegate jobChangedDlg);

		/// <summary>
		/// Removes a delegate from the list of delegates. 
		/// </summary>
		void UnsubscribeFromJobChange(Guid jobId, JobChangedDelegate jobChangedDlg);

		/// <summary>
		/// Displays the job list form. It is created if it has not been created yet.
		/// </summary>
		void ShowJobListForm(Guid jobIdToSelect);

		/// <summary>
		/// add a local job to the management system
		/// </summary>
		void RegisterLocalJob(IJob job, bool includeInListing);

		/// <summary>
		/// add a local job to the management system 
		/// </summary>
		/// <remarks>The job is registered in the Active job list</remarks>
		void RegisterLocalJob(IJob job);

		/// <summary>
		/// Checks if a job is finished
		/// </summary>
		/// <param name="jobId">the id of the job</param>
		bool GetIsJobFinished(Guid jobId);

		
		/// <summary>
		/// Returns the job's result object; the meaning of that object depends on the job.
		/// </summary>
		object EndJob(Guid jobId);

        /// <summary>
        /// Blocks until the job finishes or exitPredicate returns true. runMessageLoop keeps the
        /// GUI responsive while waiting.
        /// </summary>
        JobInfo WaitForJobToFinish(Guid jobId, bool followProgress, bool runMessageLoop, Func<bool> exitPredicate);
    }
}
