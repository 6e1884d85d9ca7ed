using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bridarix.Utils;
using Bridarix.Utils.Data;
using Bridarix.Utils.Threading;
using Newtonsoft.Json;

namespace RentaZo.Common.AsyncWorkUnit
{
	/// <summary>
	/// A framework intended to be used in a <see cref="MemoServicesHost"/> in order to
	/// host background work units works that are to be executed in a dedicated thread
	/// and are visible in the work unit service.
	/// </summary>
	public class AsyncJobFramework : IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AsyncJobFramework" /> class.
		/// </summary>
		/// <param name="storage">The storage used to physically store the queue of the work units.</param>
		/// <param name="configuration">The configuration used to control how many worker threads are working in the background and how long work units are stored in the storage.</param>
		/// <param name="fileStorageDirectory">The directory in the fileystem where reports/exports/etc. should be stored.
		/// This directory is cleaned up automatically.</param>
		/// <param name="workUnitAffinityProvider">The work unit affinity provider.</param>
		/// <param name="executerThreads">The executer threads instance that works in a background thread (or, if it is <see langword="null" />,
		/// uses a <see cref="TaskTimerExecuter" />).</param>
		/// <param name="preWorkUnitExecutionAction">Optional, external delegate that is called after the status of the work unit is changed to
		/// <see cref="PersistentWorkUnitMeta.Statuses.Active"/> but before the work unit is processed.</param>
		public AsyncJobFramework(IWorkUnitPersistentStorageService storage, WorkUnitServiceConfig configuration, string fileStorageDirectory, IWorkUnitAffinityProvider workUnitAffinityProvider, IWorkerThreadsForAsyncJobs executerThreads, Action preWorkUnitExecutionAction = null)
		{
			if (storage == null)
			{
				throw new ArgumentNullException();
			}

			if (configuration == null)
			{
				throw new ArgumentNullException();
			}

			if (string.IsNullOrEmpty(fileStorageDirectory))
			{
				throw new ArgumentNullException();
			}

			if (executerThreads == null)
			{
				throw new ArgumentNullException();
			}

			// prepare cleanup directory
			FileStorageDirectory = fileStorageDirectory;
			// This creates the directory if it is missing and succeeds if it already exists. It
			// must run before any cleanup scans it.
			Directory.CreateDirectory(FileStorageDirectory);

			workunits = new WorkUnitRepository(storage);

			this.configuration = configuration;
			// Unfinished work units left in storage are queued again at startup, so persisted work
			// survives a restart.
			pendingWork = new PendingWorks(workUnitAffinityProvider, workunits.ListWorkUnits(false, null).Select(wu => new WorkUnitTask(wu)));
			executer = executerThreads;
			this.preWorkUnitExecutionAction = preWorkUnitExecutionAction;

			// The callback is registered before the thread count is set, so no worker can start
			// without it.
			executer.SetCallback(processOneWorkUnitCallback);

			// Cleanup runs at most once per 60 minutes across all worker threads.
			cleanupHelper = new OccasionalWorkArbitratorMultithreaded(TimeSpan.FromMinutes(60), true);

			executer.SetNumberOfThreads(configuration.NumberOfWorkerThreads);
		}

		/// <summary>
		/// Sets the configuration.
		/// </summary>
		/// <param name="config">The configuration.</param>
		public void SetConfiguration(WorkUnitServiceConfig config)
		{
			if (config == null)
				throw new ArgumentNullException();

			configuration = config;
			executer.SetNumberOfThreads(configuration.NumberOfWorkerThreads);
		}

		private readonly CancellationTokenSource shuttingDown = new CancellationTokenSource();

		/// <summary>
		/// Asks all worker threads to stop as soon as possible and waits for them to stop.
		/// In normalk operation, this should be called before destructing the <see cref="AsyncJobFramework"/> instance.
		/// </summary>
		public void Shutdown(CancellationToken cancelGracefulWaiting)
		{
			// Threads are told to stop before the token is cancelled, so they do not pick up new
			// work while in-flight work is being cancelled.
			executer.BeginStopAllThreads();

			// "Black magic". If an async work uses CancellationToken, then simply cancelling worker threads
			// does not cancel that work, hence after the stop command, it is still running and the thread cannot exit.
			shuttingDown.Cancel();

			// This waits until the worker threads have stopped, or until cancelGracefulWaiting
			// fires.
			executer.WaitForWorkerThreadsStop(cancelGracefulWaiting);
		}

		/// <summary>
		/// Lists the submitted and queued work units.
		/// </summary>
		/// <param name="includingFinished">Whether to include finished work units in the list.</param>
		/// <param name="filter">Optional filter to limit the work units in the list on all-match basis.</param>
		/// <returns>The work units specified.</returns>
		public List<PersistentWorkUnitInfo> ListWorkUnits(bool includingFinished = false, IListWorkUnitsFilter filter = null)
		{
			return workunits.ListWorkUnits(includingFinished, filter).ToList();
		}
		/// <summary>
		/// Gets a workunit by it's id
		/// </summary>
		/// <param name="workUnitID">workunit id</param>
		/// <returns>(can return null if workunit not exists)</returns>
		public PersistentWorkUnitInfo GetWorkUnit(Guid workUnitID)
		{
			return workunits[workUnitID];
		}

		/// <summary>
		/// To be called from client side: Marshals the work unit info to the server and request it to be executed.
		/// The job is persisted after this call - if the client or the server is restarted, the work will continue.
		/// </summary>
		/// <param name="task">The work unit to be executed. It is marshalled to the server and mashalled back to the client side,
		/// and after the execution, the remote status can be polled.</param>
		/// <returns>A <see cref="Task"/> representing the execution progress.</returns>
		public WorkUnitTask QueueWorkUnit(WorkUnitTask task)
		{
			return QueueWorkUnit(task, false);
		}

		/// <summary>
		/// To be called from client side: Marshals the work unit info to the server and request it to be executed.
		/// The job is persisted after this call - if the client or the server is restarted, the work will continue.
		/// </summary>
		/// <param name="task">The work unit to be executed. It is marshalled to the server and mashalled back to the client side,
		/// and after the execution, the remote status can be polled.</param>
		/// <param name="priority">The work unit will be executed as soon as possible (if <see langword="false" />) or it is in the front of the queue (if <see langword="true" />).</param>
		/// <returns>A <see cref="Task" /> representing the execution progress.</returns>
		public WorkUnitTask QueueWorkUnit(WorkUnitTask task, bool priority)
		{
			if (task == null)
				throw new ArgumentNullException("wuinfo");

			// If the executor refuses to prepare, nothing is persisted or queued and null is
			// returned.
			if (!task.Executor.PrepareForProcessing())
				return null;

			task.WorkUnitInfo.Status = PersistentWorkUnitMeta.Statuses.Queued;
			task.WorkUnitInfo.Submitted = DateTime.UtcNow;

			// The unit is persisted before it is queued, so a worker never picks up a unit that
			// storage does not know about.
			workunits.RegisterNew(task.WorkUnitInfo);

			pendingWork.SubmitNew(task, priority);

			return task;
		}

		/// <summary>
		/// Cancels the specified work units. The completed ones, or finished ones
		/// are not modified.
		/// </summary>
		/// <param name="workUnitIDs">Index of the work unit.</param>
		/// <returns></returns>
		public void DeleteWorkUnits(IEnumerable<Guid> workUnitIDs)
		{
			foreach (var id in workUnitIDs)
			{
				// This marks the unit as cancelled first, so a queued copy is skipped even if
				// deletion fails. Already-dequeued work is not interrupted.
				pendingWork.Cancel(id);

				var deleted = workunits.TryDelete(id);

				if (deleted != null)
				{
					// Resources are released only when storage actually removed the unit. Unknown
					// ids are ignored.
					deleted.CleanupResources();
				}
			}
		}

		private void processOneWorkUnitCallback()
		{

			// Cleanup runs on the worker thread before dequeuing, which delays that worker's next
			// job.
			if (cleanupHelper.MayExecuteNow())
				CleanupFinishedWorkUnits();

			WorkUnitTask workUnit = null;
			var requeued = false;
			try
			{
				// This blocks for up to 5 minutes (1000 * 60 * 5 = 300000 ms), or until shutdown.
				// Null means there was nothing to do.
				workUnit = pendingWork.GetNextWorkForCurrentThread(shuttingDown.Token, 1000 * 60 * 5);

				if (workUnit == null)
					return;

				try
				{
					workUnit.WorkUnitInfo.Status = PersistentWorkUnitMeta.Statuses.Active;

					preWorkUnitExecutionAction?.Invoke();

					Log.WriteVerbose($"WorkUnitService execution started for work unit {workUnit.WorkUnitInfo.WorkUnitId} (type: {workUnit.WorkUnitInfo.WorkUnitTypeId}; connected object id: {(workUnit.WorkUnitInfo.ConnectedObjectId.HasValue ? $"{workUnit.WorkUnitInfo.ConnectedObjectId}" : "n/a")}).");

					var executionResult = workUnit.Process();

					Log.WriteVerbose($"WorkUnitService execution finished for work unit {workUnit.WorkUnitInfo.WorkUnitId} with the result: {executionResult}.");

					// Storage is written only when processing reports a change.
					if (executionResult == ProcessResult.ExecutedChanged)
					{
						// in a finally block so that a thread abort cannot interrupt it
						try
						{
						}
						finally
						{
							workunits.UpdateWorkUnit(workUnit.WorkUnitInfo);
						}
					}

					try
					{
					}
					finally
					{
						// Work that cannot execute yet goes to the front of its queue. Any other
						// unfinished work goes to the back. The requeue sits in a finally block so
						// an abort cannot skip it.
						if (executionResult == ProcessResult.CannotExecute ||
							workUnit.WorkUnitInfo.Status != PersistentWorkUnitMeta.Statuses.Finished)
						{
							workUnit.WorkUnitInfo.Status = PersistentWorkUnitMeta.Statuses.Queued;
							pendingWork.SubmitNew(workUnit, executionResult == ProcessResult.CannotExecute);
							// This flag stops the abort handler below from queuing the same unit a
							// second time.
							requeued = true;
						}
					}
				}
				catch (Exception e)
				{
					// Other exceptions are logged and swallowed, so a failing unit is neither
					// requeued nor stops the worker.
					if (!(e is System.Threading.ThreadAbortException))
						Log.WriteError($"WorkUnitService execution failed for work unit {workUnit.WorkUnitInfo.WorkUnitId}.", e);
				}
			}
			catch (ThreadAbortException)
			{
				// On thread abort, unfinished work that has not been requeued yet is put back, so
				// it runs again.
				if (workUnit != null &&
					!requeued &&
					workUnit.WorkUnitInfo.Status != PersistentWorkUnitMeta.Statuses.Finished)
				{
					workUnit.WorkUnitInfo.Status = PersistentWorkUnitMeta.Statuses.Queued;
					pendingWork.SubmitNew(workUnit);
				}
				throw;
			}
		}

		void CleanupFinishedWorkUnits()
		{
			try
			{
				// Units finished before now minus DiscardFinishedJobsAfter are removed. For
				// example, with a 7-day setting at 10:00, anything finished before 10:00 seven
				// days earlier is dropped.
				workunits.CleanupFinishedWorkUnits(DateTime.Now - configuration.DiscardFinishedJobsAfter);
				CleanupFiles(AsyncJobFramework.FileStorageDirectory, DateTime.UtcNow - configuration.DiscardFinishedJobsAfter);
			}
			catch (Exception e)
			{
				Log.WriteWarning("Failed to cleanup finished work units.", e);
			}
		}

		private void CleanupFiles(string directory, DateTime createdBefore)
		{
			var fileNames = Directory.GetFiles(directory);

			foreach (var currentFileName in fileNames)
			{
				try
				{
					// Age is judged by creation time, not by the time of the last write.
					var fileCreateDateTime = File.GetCreationTimeUtc(currentFileName);
					if (fileCreateDateTime < createdBefore)
						IOHelper.DeleteFileRetry(currentFileName);
				}
				catch
				{
				}
			}

			// This recurses into subdirectories. Only files are deleted, and the directories
			// themselves are kept.
			var subdirs = Directory.GetDirectories(directory);
			foreach (string subdir in subdirs)
				CleanupFiles(subdir, createdBefore);
		}

		public void LogWorkUnitInformation(double minutes = 10)
		{
			try
			{
				var workUnits = workunits.ListWorkUnits(true, null);
				if (workUnits.Count <= 0)
				{
					Log.Write("\r\n\r\nThere was no work unit information found on the server.");
					return;
				}

				var sb = new StringBuilder();
				sb.Append("\r\n");
				sb.Append("\r\n");
				sb.Append("---------------- Start of Work Unit Information --------------");
				sb.Append("\r\n");
				foreach (var wu in workUnits)
				{
					// Units still running (Finished is null) and those finished within the last
					// "minutes" are logged. For example, with 10 minutes, a unit finished 9
					// minutes ago is included.
					if (wu.Finished >= DateTime.UtcNow.AddMinutes(-minutes) ||
						wu.Finished == null)
					{
						var json = JsonConvert.SerializeObject(wu.GetDiagnosticInfo());
						sb.AppendLine(json);
						sb.Append("\r\n");
					}
				}
				sb.Append("\r\n");
				sb.Append("---------------- End of Work Unit Information --------------");
				sb.Append("\r\n");
				Log.Write(sb.ToString());
			}
			catch (Exception ex)
			{
				// Logging diagnostics must never disturb the server, so every failure is only
				// logged.
				Log.WriteError("Could not log workunit information: \n" + ex.ToString());
			}
		}

		public void Dispose()
		{
			shuttingDown?.Dispose();
		}

		/// <summary>
		/// A directory that can be used to create temporary/huge files that are persisted e.g. for receiving them through WCF.
		/// This directory is cleaned up once the job framework starts, and is cleaned up when
		/// a job that is old enough is finished.
		/// </summary>
		public static string FileStorageDirectory;

		private readonly WorkUnitRepository workunits;
		private readonly PendingWorks pendingWork;
		private readonly IWorkerThreadsForAsyncJobs executer;
		private WorkUnitServiceConfig configuration;
		private readonly OccasionalWorkArbitratorMultithreaded cleanupHelper;
		private readonly Action preWorkUnitExecutionAction;
	}

	/// <summary>
	/// An <see cref="IWorkUnitAffinityProvider"/> that distributes work units according to their connected ids or their workunit ids.
	/// </summary>
	public class BasicWorkUnitAffinityProvider : IWorkUnitAffinityProvider
	{
		public BasicWorkUnitAffinityProvider(int concurrencyLevel)
		{
			SetConcurrencyLevel(concurrencyLevel);
		}

		private void SetConcurrencyLevel(int concurrencyLevel)
		{
			// Zero or negative values become 1, which also prevents division by zero in
			// GetAffinity.
			if (concurrencyLevel <= 0)
			{
				this.concurrencyLevel = 1;
			}
			else
			{
				this.concurrencyLevel = concurrencyLevel;
			}
		}

		public string GetAffinity(PersistentWorkUnitInfo wu)
		{
			if (wu == null)
			{
				return string.Empty;
			}

			// Units sharing a connected object get the same key, so they never run at the same
			// time.
			if (wu.ConnectedObjectId.HasValue &&
				wu.ConnectedObjectId.Value != Guid.Empty)
			{
				return wu.ConnectedObjectId.Value.ToString();
			}

			// Other units are spread over concurrencyLevel keys. The remainder is taken as its
			// absolute value, so with a level of 4 a hash of 10 gives "2" and a hash of -7 gives "3".
			return Math.Abs(wu.WorkUnitId.GetHashCode() % concurrencyLevel).ToString();
		}

		private int concurrencyLevel;
	}
}
