using System;

namespace RentaZo.Common.Job
{
	/// <summary>
	/// A local job held by ClientJobManager: marks when its JobInfo changed (reported by the
	/// manager's timer) and when it finished.
	/// </summary>
	internal class ClientJobExecutionInfo : IDisposable
	{
		private volatile bool jobStatusChanged;

		public ClientJobExecutionInfo(IJob job)
		{
			Job = job;
			JobInfo = job.JobInfo;
			JobInfo.JobStatusChanged += jobInfo_JobStatusChanged;
		}

		public IJob Job { get; private set; }
		public JobInfo JobInfo { get; private set; }
		public DateTime FinishedOn { get; private set; }
		public bool JobStatusChanged { get { return jobStatusChanged; } }

		private void jobInfo_JobStatusChanged(JobInfo jobInfo)
		{
			if (jobInfo.IsExecutionFinished && FinishedOn == DateTime.MinValue)
				FinishedOn = DateTime.Now;
			jobStatusChanged = true;
		}

		public void ResetJobChanged()
		{
			jobStatusChanged = false;
		}

		public void Dispose()
		{
			JobInfo.JobStatusChanged -= jobInfo_JobStatusChanged;
		}
	}
}
