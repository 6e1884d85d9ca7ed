using System.Linq;

namespace RentaZo.Common.Job
{
	/// <summary>
	/// Receives JobInfo changes, extracts the interesting ones, and updates the given target JobInfo with it.
	/// </summary>
	public class JobProgressMediator
	{
		readonly IProgressContext jobInfoToUpdate;

		/// <summary>
		/// Count of lines already copied from the embedded log; it assumes that log only grows and
		/// is never reset.
		/// </summary>
		int indexOfLastLogItemAlreadyAppendedPlusOne = 0;

		public JobProgressMediator(IProgressContext jobInfo)
		{
			this.jobInfoToUpdate = jobInfo;
		}

		/// <summary>
		/// Mirrors the embedded job's progress into the target and appends only log lines not yet
		/// copied.
		/// </summary>
		public void UpdateAllProgress(JobInfo changedJobInfo)
		{
			jobInfoToUpdate.MaxProgress = changedJobInfo.MaxProgress;
			jobInfoToUpdate.MaxGlobalProgress = changedJobInfo.MaxGlobalProgress;
			jobInfoToUpdate.CurrentGlobalProgress = changedJobInfo.CurrentGlobalProgress;
			jobInfoToUpdate.CurrentProgress = changedJobInfo.CurrentProgress;
			jobInfoToUpdate.ProgressSummary = changedJobInfo.ProgressSummary;
			
			// Note: missing IsCancelled, IsFinishedsuccessfully, IsExecutionFinished,
			//       MaxProgressL, CurrentProgressL, MaxGlobalProgressL, CurrentGlobalProgressL
			
			this.appendNewLogItems(changedJobInfo);
		}

		private void appendNewLogItems(JobInfo embeddedJobInfo)
		{
			// Not very efficient but never mind.. Possibly also a socket error is lurking here if a second client is asking the server while the jobInfo is already being modified.
			var progressLogLines = embeddedJobInfo.ProgressLog.GetLines().ToArray();
			// If the embedded log was reset or replaced and is now shorter, no lines are copied
			// until it grows past the old count.
			for (int i = this.indexOfLastLogItemAlreadyAppendedPlusOne; i < progressLogLines.Length; i++)
			{
				var line = progressLogLines[i];
				// Colors map back to severity: black or none is info, blue a warning, any other
				// color an error.
				if (line.Color == ProgressLogColor.Black || line.Color == ProgressLogColor.None)
					this.jobInfoToUpdate.LogInfo(line.Text);
				else if (line.Color == ProgressLogColor.Blue)
					jobInfoToUpdate.LogWarning(line.Text);
				else
					jobInfoToUpdate.LogError(line.Text);
				indexOfLastLogItemAlreadyAppendedPlusOne++;
			}
		}
	}
}
