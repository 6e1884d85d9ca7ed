// Written for the build (no part held it): runs the jobs that work on one online project, one job of a project at a
// time, as its callers (the source files page's import/export, the dashboard export, confirm all, pre-translation,
// statistics, reports and X-translate) expect it.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;

namespace RentaZo.Project
{
	/// <summary>
	/// Runs a job of a server project. While another job of the same project runs, the job waits in the project's
	/// queue and the call returns a status that is not finished (callers then take the result later), unless
	/// waitUntilReady is set: then the call waits for its turn. A modal job runs behind a progress form that cannot
	/// be hidden; otherwise the user may hide the form and the job goes on in the task tracker (not finished here).
	/// </summary>
	public static class ServerProjectJobExecuter
	{
		// The running job and the waiting ones of each project.
		private static readonly Dictionary<Guid, Guid> runningJobs = new Dictionary<Guid, Guid>();
		private static readonly Dictionary<Guid, Queue<Action>> queues = new Dictionary<Guid, Queue<Action>>();
		private static Timer timer;

		public static QueuedJobStatus QueueProjectSpecificJob<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Form ownerForm,
			Guid serverProjectGuid, string projectName, bool modal = false, bool waitUntilReady = false) where TGuiContext : IGuiContext
		{
			if (isBusy(serverProjectGuid) && !waitUntilReady)
			{
				enqueue(serverProjectGuid, () => start(job, ownerForm, serverProjectGuid));
				return new QueuedJobStatus();
			}
			while (isBusy(serverProjectGuid))
			{
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
			runningJobs[serverProjectGuid] = job.JobInfo.JobId;
			bool finished;
			object result;
			try
			{
				if (modal)
				{
					result = ClientJobExecuter.ExecuteWithProgressForm(job, ownerForm);
					finished = job.JobInfo.IsFinishedsuccessfully && !job.JobInfo.HadException;
				}
				else
				{
					finished = ClientJobExecuter.ExecuteWithHideableProgress(job, ownerForm);
					result = finished ? job.Result : null;
				}
			}
			catch
			{
				runningJobs.Remove(serverProjectGuid);
				throw;
			}
			if (finished || ClientJobManager.Instance.GetIsJobFinished(job.JobInfo.JobId))
				runningJobs.Remove(serverProjectGuid);
			watch();
			return new QueuedJobStatus { IsFinished = finished, Result = result };
		}

		public static QueuedJobStatus QueueProjectSpecificJob<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, IParentForm ownerForm,
			Guid serverProjectGuid, string projectName, bool modal = false, bool waitUntilReady = false) where TGuiContext : IGuiContext
			=> QueueProjectSpecificJob(job, ownerForm?.AsForm(), serverProjectGuid, projectName, modal, waitUntilReady);

		/// <summary>The same for a job that starts work on the server and follows it.</summary>
		public static QueuedJobStatus ExecuteOrQueueServerJob(QueuedServerCallJobBase job, Form ownerForm, Guid serverProjectGuid,
			string projectName, bool modal, bool waitUntilReady)
			=> QueueProjectSpecificJob(job, ownerForm, serverProjectGuid, projectName, modal, waitUntilReady);

		public static QueuedJobStatus ExecuteOrQueueServerJob(QueuedServerCallJobBase job, IParentForm ownerForm, Guid serverProjectGuid,
			string projectName, bool modal, bool waitUntilReady)
			=> QueueProjectSpecificJob(job, ownerForm?.AsForm(), serverProjectGuid, projectName, modal, waitUntilReady);

		private static bool isBusy(Guid project)
		{
			if (!runningJobs.TryGetValue(project, out Guid jobId))
				return false;
			if (!ClientJobManager.Instance.GetIsJobFinished(jobId))
				return true;
			runningJobs.Remove(project);
			return false;
		}

		// A queued job starts with a hideable progress form and returns at once.
		private static void start<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Form ownerForm, Guid project) where TGuiContext : IGuiContext
		{
			runningJobs[project] = job.JobInfo.JobId;
			ClientJobExecuter.BeginExecuteNonResumable(job, ownerForm);
		}

		private static void enqueue(Guid project, Action startJob)
		{
			if (!queues.TryGetValue(project, out Queue<Action> queue))
				queues[project] = queue = new Queue<Action>();
			queue.Enqueue(startJob);
			watch();
		}

		// Starts the next waiting job of each project whose running job has ended (on the UI thread).
		private static void watch()
		{
			if (timer == null)
			{
				timer = new Timer { Interval = 500 };
				timer.Tick += (s, e) =>
				{
					foreach (var entry in new List<KeyValuePair<Guid, Queue<Action>>>(queues))
					{
						if (isBusy(entry.Key))
							continue;
						if (entry.Value.Count > 0)
							entry.Value.Dequeue()();
						if (entry.Value.Count == 0)
							queues.Remove(entry.Key);
					}
					if (queues.Count == 0)
						timer.Stop();
				};
			}
			if (queues.Count > 0)
				timer.Start();
		}
	}
}
