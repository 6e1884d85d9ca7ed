/*
 * Keeps the Task Tracker's job list and its persistable job results in step with a job manager
 * adapter and a persistence store. Init loads the saved snapshot, registers the saved jobs with
 * the adapter, refills the in-memory result cache and then prunes old jobs. Save goes the other
 * way: it lists the visible jobs, attaches any cached result to each and hands the snapshot to
 * persistence. Only jobs flagged ShowInTaskTracker are listed, saved or auto-removed, and a timer
 * started in the constructor repeats the same cleanup in the background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Bridarix.Utils.Application;

using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
	public class TaskTrackerLogic
	{
		private readonly ITaskTrackerPersistence persistence;
		private readonly IJobManagerAdapter jobs;
		/// <summary>
		/// Runs on a thread-pool thread: the first run comes two minutes after construction, then
		/// one run per maintenanceTimeInterval (hourly).
		/// </summary>
		private readonly Timer maintenanceTimer;
		private readonly TimeSpan maintenanceTimeInterval = TimeSpan.FromHours(1);
		/// <summary>
		/// Job results keyed by job Guid. Init and StoreJobResult fill it, GetJobListForPersisting
		/// reads it, and AutoRemoveOldJobs drops entries for removed jobs.
		/// </summary>
		private readonly TaskTrackerJobResults storedJobResults = new TaskTrackerJobResults();

		public TaskTrackerLogic(ITaskTrackerPersistence persistence, IJobManagerAdapter jobs)
		{
			if (persistence == null) throw new ArgumentNullException("persistence");
			if (jobs == null) throw new ArgumentNullException("jobs");

			this.persistence = persistence;
			this.jobs = jobs;
			maintenanceTimer = new Timer(maintenanceCallback, null, TimeSpan.FromMinutes(2), maintenanceTimeInterval);
		}

		public void Save()
		{
			TaskTrackerPersistedData persistedData = GetJobListForPersisting();
			persistence.Save(persistedData);
		}

		public void Init()
		{
			TaskTrackerPersistedData data = persistence.Load();

			if (data != null && data.Jobs != null)
			{
				// Each saved job is registered under a server URL: the attached server job's
				// server when there is one, otherwise the job's own Server value.
				jobs.RegisterRememberedTaskTrackerJobs(data.Jobs.Select(persistedJob => new Tuple<string, JobInfo>(persistedJob.AttachedServerJob != null ? persistedJob.AttachedServerJob.Server : persistedJob.Server, TaskTrackerPersistenceHelper.ToJobInfo(persistedJob))));
				// Only jobs that were saved with a result put an entry back into the cache.
				foreach (var persistedJob in data.Jobs.Where(pj => pj.JobResult != null))
				{
					storedJobResults.Store(persistedJob.Id, persistedJob.JobResult);
				}
			}

			AutoRemoveOldJobs();
		}

		public void AutoRemoveOldJobs()
		{
			foreach(var jobInfo in ListAllJobs())
			{
				// Removal also clears the cached result, so a later Save no longer writes either
				// of them.
				if (isJobOldReadyForAutoCleanup(jobInfo))
				{
					jobs.RemoveJob(jobInfo.JobId);
					storedJobResults.Remove(jobInfo.JobId);
				}
			}
		}
		
		/// <summary>
		/// Age is counted in whole calendar days and must be strictly greater than the user's
		/// interval. For example, with an interval of 7, a job created 10 days ago is removed, but
		/// one created exactly 7 days ago stays.
		/// </summary>
		private static bool isJobOldReadyForAutoCleanup(ClientJobInfo clientJobInfo)
		{
			return (DateTime.Today - clientJobInfo.JobInfo.Created.Date) > TimeSpan.FromDays(RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.TaskTrackerDeleteInterval);
		}
		
		public void StoreJobResult(Guid jobId, object jobResult)
		{
			// The reflection lookup passes inherit false, so the attribute must sit on the
			// result's own class; a subclass of a marked class is rejected, as is null.
			if (jobResult == null || !jobResult.GetType().GetCustomAttributes(typeof(TaskTrackerPersistableJobResultAttribute), false).Any())
			{
				throw new InvalidOperationException("Job result not compatible with Task Tracker.");
			}

			storedJobResults.Store(jobId, jobResult);
		}

		public bool TryGetResult(Guid jobId, out object jobResult)
		{
			return storedJobResults.TryGet(jobId, out jobResult);
		}

		public TaskTrackerPersistedData GetJobListForPersisting()
		{
			var persisted = new TaskTrackerPersistedData();
			foreach (var clientJobInfo in ListAllJobs())
			{
				var info = TaskTrackerPersistenceHelper.ToPersistedInfo(clientJobInfo);

				object result;
				// Jobs without a cached result are saved with JobResult left unset.
				if (storedJobResults.TryGet(info.Id, out result))
				{
					info.JobResult = result;
				}

				persisted.Jobs.Add(info);
			}

			return persisted;
		}

		public IEnumerable<ClientJobInfo> ListAllJobs()
		{
			return jobs.ListAllJobs().Where(j => j.ShowInTaskTracker);
		}

		private void maintenanceCallback(object state)
		{
			// Exceptions are passed to ExceptionHandler here because an exception escaping a
			// System.Threading.Timer callback would end the process.
			try
			{
				AutoRemoveOldJobs();
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessException(ex, true);
			}
		}

		public void SubscribeToAnyJobChange(ClientJobManager.MultipleJobChangesDelegate callback)
		{
			jobs.SubscribeToAnyJobChange(callback);
		}

		public void UnSubscribeFromAnyJobChange(ClientJobManager.MultipleJobChangesDelegate callback)
		{
			jobs.UnSubscribeFromAnyJobChange(callback);
		}
		
		public List<Guid> RemoveFinished(bool includeFinishedWithError)
		{
			return jobs.RemoveClosed(includeFinishedWithError);
		}
		
		public void RemoveJob(Guid id)
		{
			jobs.RemoveJob(id);
		}

		public void CancelJob(Guid id)
		{
			jobs.SetJobCancelled(id);
		}
	}
}
