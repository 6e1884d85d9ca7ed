/*
 * Copies progress from a changing source JobInfo onto a target JobInfo. Each update sets the
 * target's progress fields through its setters, and those raise JobStatusChanged when a value
 * differs. Each update then appends only the source log lines that have not been copied yet. Both
 * update methods share one line counter, which relies on the source log only growing.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.Job
{
	/// <summary>
	/// Receives JobInfo changes, extracts the interesting ones, and updates the given target JobInfo with it synchronously.
	/// </summary>
	public class JobSyncProgressMediator
	{
		readonly JobInfo jobInfoToUpdate;

		/// <summary>
		/// Number of source log lines already copied; after five lines it is 5, and the next call
		/// starts at index 5.
		/// </summary>
		int indexOfLastLogItemAlreadyAppendedPlusOne = 0;

		public JobSyncProgressMediator(JobInfo jobInfo)
		{
			this.jobInfoToUpdate = jobInfo;
		}

		public void UpdateAllProgress(JobInfo changedJobInfo)
		{
			jobInfoToUpdate.MaxProgress = changedJobInfo.MaxProgress;
			jobInfoToUpdate.MaxGlobalProgress = changedJobInfo.MaxGlobalProgress;
			jobInfoToUpdate.CurrentGlobalProgress = changedJobInfo.CurrentGlobalProgress;
			jobInfoToUpdate.CurrentProgress = changedJobInfo.CurrentProgress;
			// HasWarning and HasExpectedError are a plain property and a plain field, so setting
			// them raises no change event.
			jobInfoToUpdate.HasWarning = changedJobInfo.HasWarning;
			jobInfoToUpdate.HasExpectedError = changedJobInfo.HasExpectedError;
			jobInfoToUpdate.ProgressSummary = changedJobInfo.ProgressSummary;
			jobInfoToUpdate.IsPending = changedJobInfo.IsPending;

			// Note: missing IsCancelled, IsFinishedsuccessfully, IsExecutionFinished,
			//       MaxProgressL, CurrentProgressL, MaxGlobalProgressL, CurrentGlobalProgressL

			this.appendNewLogItems(changedJobInfo);
		}

		/// <summary>
		/// Like UpdateAllProgress, but leaves the target's global progress values unchanged.
		/// </summary>
		public void UpdateLocalProgress(JobInfo changedJobInfo)
		{
			jobInfoToUpdate.MaxProgress = changedJobInfo.MaxProgress;
			jobInfoToUpdate.CurrentProgress = changedJobInfo.CurrentProgress;
			jobInfoToUpdate.HasWarning = changedJobInfo.HasWarning;
			jobInfoToUpdate.HasExpectedError = changedJobInfo.HasExpectedError;
			jobInfoToUpdate.ProgressSummary = changedJobInfo.ProgressSummary;
			jobInfoToUpdate.IsPending = changedJobInfo.IsPending;

			this.appendNewLogItems(changedJobInfo);
		}

		private void appendNewLogItems(JobInfo embeddedJobInfo)
		{
			var newProgressLogItems = new List<JobProgressLogLine>();
			// A copy taken under the log's lock; lines appended after this point are picked up by
			// the next call.
			var progressLogLines = embeddedJobInfo.ProgressLog.GetLines().ToArray();
			for (int i = this.indexOfLastLogItemAlreadyAppendedPlusOne; i < progressLogLines.Length; i++)
			{
				newProgressLogItems.Add(progressLogLines[i]);
				indexOfLastLogItemAlreadyAppendedPlusOne++;
			}
			// AppendLogLines raises JobStatusChanged even when no new lines were found.
			jobInfoToUpdate.AppendLogLines(newProgressLogItems);
		}
	}
}
