using System;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// A Task Tracker job as it is kept in TaskTracker.xml between runs of the program.
	/// </summary>
	public class PersistedJobInfo
	{
		public enum Statuses { Unknown, Pending, Running, Cancelled, Finished, FinishedWithWarning, Error }

		public Guid Id;
		public string Name;
		public int Progress;
		public string Server;
		public DateTime Created;
		public string JobTypeID;
		public string ProjectName;
		public string ResultType;
		public Statuses Status;
		public PersistedJobProgressLog ProgressLog;
		public ServerJobInfo AttachedServerJob;
		public object JobResult;

		public bool IsFinished
		{
			get { return Status == Statuses.Finished || Status == Statuses.FinishedWithWarning || Status == Statuses.Error; }
		}
	}
}
