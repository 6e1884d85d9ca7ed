/*
 * Reads and writes the Task Tracker snapshot as an XML file in the user's application data folder.
 * It also converts between live ClientJobInfo/JobInfo objects and their persisted form.
 * ToPersistedInfo collapses the job's flags into one status. ToJobInfo expands that status back
 * into flags on a new JobInfo, which is always marked unattended.
 */
using System;
using System.IO;
using System.Linq;

using Bridarix.Utils.Application;
using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
	public class TaskTrackerPersistenceHelper : ITaskTrackerPersistence
	{
		/// <summary>
		/// The path is rebuilt on each access as ApplicationData, then the client app directory
		/// name, then TaskTracker.xml.
		/// </summary>
		private static string persistedJobsFilePath
		{
			get
			{
				var clientPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);
				return Path.Combine(clientPath, FileName);
			}
		}

		private const string FileName = "TaskTracker.xml";

		public TaskTrackerPersistedData Load()
		{
			var persistedJobsFilePath = TaskTrackerPersistenceHelper.persistedJobsFilePath;
			
			// A missing file yields an empty snapshot instead of null.
			if (!File.Exists(persistedJobsFilePath))
				return new TaskTrackerPersistedData();
			
			return SerializationHelper.DeserializeXMLFallbackToDefaultOnError<TaskTrackerPersistedData>(persistedJobsFilePath, true);
		}

		public void Save(TaskTrackerPersistedData persistedJobData)
		{
			try
			{
				SerializationHelper.SerializeXML(persistedJobData, persistedJobsFilePath);
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessException(ex, true);
			}
		}

		public static PersistedJobInfo ToPersistedInfo(ClientJobInfo job)
		{
			var info = new PersistedJobInfo
			{
				Id = job.JobId,
				Name = job.JobInfo.Description,
				Progress = job.JobInfo.ProgressPercent,
				Server = job.ServerURL,
				Created = job.JobInfo.Created,
				JobTypeID = job.JobInfo.JobTypeId,
				ProjectName = job.JobInfo.ProjectName,
				ResultType = job.JobInfo.ResultType,

				ProgressLog = new PersistedJobProgressLog(job.JobInfo.ProgressLog.GetLines())
			};

			if (job.AttachedServerJobId.HasValue)
			{
				info.AttachedServerJob = new ServerJobInfo { Id = job.AttachedServerJobId.Value, Server = job.AttachedServerJobUrl };
			}

			// The checks run in priority order: Unknown, then Cancelled, then finished outcomes
			// (error before warning), then Pending, and Running otherwise. For example, a
			// cancelled job whose execution also ended with an exception is stored as Cancelled.
			if (job.StatusUnknown)
			{
				info.Status = PersistedJobInfo.Statuses.Unknown;
			}
			else if (job.JobInfo.IsCancelled)
			{
				info.Status = PersistedJobInfo.Statuses.Cancelled;
			}
			else if (job.JobInfo.IsExecutionFinished)
			{
				if (job.JobInfo.HadException)
				{
					info.Status = PersistedJobInfo.Statuses.Error;
				}
				else if (job.JobInfo.HasWarning)
				{
					info.Status = PersistedJobInfo.Statuses.FinishedWithWarning;
				}
				else
				{
					info.Status = PersistedJobInfo.Statuses.Finished;
				}
			}
			else if (job.JobInfo.IsPending)
			{
				info.Status = PersistedJobInfo.Statuses.Pending;
			}
			else
			{
				info.Status = PersistedJobInfo.Statuses.Running;
			}

			return info;
		}

		public static JobInfo ToJobInfo(PersistedJobInfo persistedJob)
		{
			// A job attached to a server job is restored under the server job's Id rather than its
			// own persisted Id.
			var jobInfo = new JobInfo(null, persistedJob.AttachedServerJob != null ? persistedJob.AttachedServerJob.Id : persistedJob.Id, persistedJob.Name, persistedJob.Progress, persistedJob.Created)
			{
				JobTypeId = persistedJob.JobTypeID,
				ProjectName = persistedJob.ProjectName,
				ResultType = persistedJob.ResultType
			};

			if (persistedJob.ProgressLog != null)
			{
				jobInfo.ProgressLog.AppendMany(persistedJob.ProgressLog.Lines.Select(l => new JobProgressLogLine(l.Text, l.Color)));
			}

			if (persistedJob.Status == PersistedJobInfo.Statuses.Cancelled)
			{
				// A cancelled job also counts as finished executing.
				jobInfo.IsExecutionFinished = true;
				jobInfo.IsCancelled = true;
			}
			else if (persistedJob.Status == PersistedJobInfo.Statuses.Pending)
			{
				jobInfo.IsPending = true;
			}
			else if (persistedJob.IsFinished)
			{
				jobInfo.IsExecutionFinished = true;
				if (persistedJob.Status == PersistedJobInfo.Statuses.Finished)
				{
					jobInfo.IsFinishedsuccessfully = true;
				}
				else if (persistedJob.Status == PersistedJobInfo.Statuses.FinishedWithWarning)
				{
					jobInfo.HasWarning = true;
				}
				else if (persistedJob.Status == PersistedJobInfo.Statuses.Error)
				{
					// The original exception is not saved, so a new exception with localized text
					// stands in to restore the error state.
					jobInfo.Exception = new Exception(RentaZoResourceManager.Instance.GetString("Progress.Error"));
				}
				// Every restored job that had finished is also marked closed.
				jobInfo.IsClosed = true;
			}

			// Any status not handled above leaves the flags at their defaults.
			jobInfo.UnattendedJob = true;
			return jobInfo;
		}
	}
}
