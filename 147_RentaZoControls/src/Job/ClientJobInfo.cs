#nullable enable
using System;
using System.Threading;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// Represents a job that was started by this client.
	/// </summary>
	public class ClientJobInfo : IDisposable
	{
		/// <summary>
		/// Specify that the job is on the user's local machine,
		/// instead of this parameter's value being some server url.
		/// </summary>
		public const string ServerUrlForMyComputer = "local";

		private ClientJobManager.JobChangedDelegate? jobChangedDelegate;
		private ClientJobManager.JobChangedDelegate? jobFinishedDelegate;

		private int changedEventSubscriberCount;
		private int finishedEventSubscriberCount;
		private bool inNotificationEvent;

		/// <summary>
		/// Gets the ID of the job.
		/// </summary>
		public Guid JobId { get; private set; }

		/// <summary>
		/// Gets the URL of the server where the job is running.
		/// Use the constant <see cref="ServerUrlForMyComputer" /> for local jobs.
		/// </summary>
		public string? ServerURL { get; private set; }

		/// <summary>
		/// Gets the information on the job fetched from the server.
		/// </summary>
		public JobInfo? JobInfo { get; private set; }

		/// <summary>
		/// Gets a DateTime that indicates when the JobInfo was last received from the server.
		/// </summary>
		public DateTime JobInfoLastReceived { get; private set; }

		/// <summary>
		/// Gets a DateTime that indicates when the JobInfo was last attempted to be
		/// updated from the server. This is regardless if the attempt was
		/// successful or failed.
		/// </summary>
		public DateTime JobInfoLastUpdateAttemptViaPolling { get; private set; }

		/// <summary>
		/// Gets the time when the job's execution was finished.
		/// </summary>
		public DateTime FinishedOn { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this job is shown in the Task Tracker.
		/// In other words, it is not "stealth".
		/// </summary>
		public bool ShowInTaskTracker { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether we are unable to get info about the job's status.
		/// </summary>
		public bool StatusUnknown { get; set; }

		public Guid? AttachedServerJobId { get; set; }
		public string? AttachedServerJobUrl { get; set; }

		public ManualResetEvent? WaitHandleForFinished { get; set; }
		
		public DateTime LastAccessed = DateTime.Now;

		public ClientJobInfo()
		{
		}

		internal bool SubsribedToChanged(ClientJobManager.JobChangedDelegate dlg)
		{
			if (dlg != null)
				jobChangedDelegate += dlg;
			changedEventSubscriberCount++;
			// True only for the first changed subscriber, telling the caller to start change
			// notifications for this job.
			return changedEventSubscriberCount == 1;
		}

		internal JobNotificationModeEnum UnsunscribedFromChanged(ClientJobManager.JobChangedDelegate dlg)
		{
			if (dlg != null)
				jobChangedDelegate -= dlg;
			changedEventSubscriberCount--;
			// Returns the mode still needed after removal, e.g. changed 0 and finished 2 gives
			// Finished.
			if (finishedEventSubscriberCount == 0 && changedEventSubscriberCount == 0)
				return JobNotificationModeEnum.None;
			if (changedEventSubscriberCount == 0 && finishedEventSubscriberCount > 0)
				return JobNotificationModeEnum.Finished;
			else
				return JobNotificationModeEnum.Both;
		}

		internal bool SubsribedToFinished(ClientJobManager.JobChangedDelegate dlg)
		{
			if (dlg != null)
				jobFinishedDelegate += dlg;
			finishedEventSubscriberCount++;
			// True only when finished is the sole subscription; if changed subscribers exist,
			// notifications already flow.
			return finishedEventSubscriberCount == 1 && changedEventSubscriberCount == 0;
		}

		internal JobNotificationModeEnum UnsunscribedFromFinished(ClientJobManager.JobChangedDelegate dlg)
		{
			if (dlg != null)
				jobFinishedDelegate -= dlg;
			finishedEventSubscriberCount--;
			if (finishedEventSubscriberCount == 0 && changedEventSubscriberCount == 0)
				return JobNotificationModeEnum.None;
			// Any remaining subscriber keeps Both, even when only finished subscribers are left.
			return JobNotificationModeEnum.Both;
		}

		internal void OnChanged(JobInfo jobInfo)
		{
			// Re-entrant call from a handler during notification is ignored, so a handler that
			// triggers another update cannot recurse or overwrite JobInfo mid-dispatch.
			if (inNotificationEvent)
				return;

			// The ID check runs before any state is updated, so a mismatched JobInfo leaves this
			// job untouched.
			if (JobId != jobInfo.JobId)
				throw new ApplicationException("The ID of the JobInfo does not match the id of this job.");
			JobInfoLastReceived = DateTime.Now;
			StatusUnknown = false;
			JobInfo = jobInfo;

			// FinishedOn is reset on every finished update, so it tracks the last finished
			// notification, not the first.
			if(jobInfo.IsExecutionFinished)
				FinishedOn = DateTime.Now;

			inNotificationEvent = true;
			try
			{

				// A finished job raises the finished delegate when it has subscribers;
				// changed subscribers always get the status, including the final one.
				if (jobInfo.IsExecutionFinished && jobFinishedDelegate != null)
					jobFinishedDelegate(jobInfo);
				if (jobChangedDelegate != null)
					jobChangedDelegate(jobInfo);

			}
			finally
			{
				inNotificationEvent = false;
			}
		}

		public bool IsJobInfoOlderThanAFewSeconds()
		{
			// Counts from the last received update; a local job never sets this, so it starts at
			// DateTime.MinValue and reads as old.
			return (DateTime.Now - JobInfoLastReceived).TotalSeconds >= 3;
		}

		public bool IsJobInfoBasedOnPollingOlderThanAFewSeconds()
		{
			// Polling uses a 30 second window, e.g. an attempt 20 seconds ago still returns false.
			return (DateTime.Now - JobInfoLastUpdateAttemptViaPolling).TotalSeconds >= 30;
		}

		public void TouchJobInfoBasedOnPollingLastUpdated()
		{
			JobInfoLastUpdateAttemptViaPolling = DateTime.Now;
		}

		public static ClientJobInfo CreateForServerJob(JobInfo jobInfo, string serverUrl,
			bool showInTaskTracker)
		{
			// Both timestamps start at now, so a new server job is not treated as stale right
			// away.
			return new ClientJobInfo
			       	{
			       		JobId = jobInfo.JobId,
			       		JobInfo = jobInfo,
			       		JobInfoLastReceived = DateTime.Now,
			       		JobInfoLastUpdateAttemptViaPolling = DateTime.Now,
			       		ServerURL = serverUrl,
			       		FinishedOn = DateTime.MinValue,
			       		StatusUnknown = false,
			       		ShowInTaskTracker = showInTaskTracker
			       	};
		}

		/// <summary>
		/// Local jobs leave the receive and polling timestamps at DateTime.MinValue.
		/// </summary>
		public static ClientJobInfo CreateForLocalJob(JobInfo jobInfo, bool showInTaskTracker)
		{
			return new ClientJobInfo
			       	{
			       		JobId = jobInfo.JobId,
			       		ServerURL = ServerUrlForMyComputer,
			       		JobInfo = jobInfo,
			       		FinishedOn = DateTime.MinValue,
			       		StatusUnknown = false,
			       		ShowInTaskTracker = showInTaskTracker
			       	};
		}

		/// <summary>
		/// Dropping the delegates releases subscriber references; subscriber counts are left as
		/// they are.
		/// </summary>
		public void Dispose()
		{
			jobChangedDelegate = null;
			jobFinishedDelegate = null;
		}
	}
}
