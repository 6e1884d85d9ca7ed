using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Bridarix.Utils;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.Common.Job
{
	/// <summary>
	/// The server's job engine behind IServerJobManager (written from its callers: no part holds it): the server's
	/// handlers start their jobs here (StartJob, with the caller's session), each runs on the thread pool as the
	/// client's local jobs do; the clients follow them by id (GetJob, GetJobUpdates, GetInfoOnFinishedJobs, the
	/// notifications of SetJobNotificationMode), cancel them, and end them to take their result (EndJob), which
	/// disposes and forgets the job. Files travel in chunks: SendBytes writes what a client uploads under an id,
	/// GetBytes reads a job's downloadable result or what was uploaded under the id, GetJobResultBytes a job's
	/// downloadable result.
	/// </summary>
	public partial class ServerJobManager
	{
		private const int chunkSize = 1048576;

		private static readonly ServerJobManager instance = new ServerJobManager();

		public static ServerJobManager Instance
		{
			get { return instance; }
		}

		private readonly Dictionary<Guid, ServerJob> jobs = new Dictionary<Guid, ServerJob>();

		private readonly string transferFolder = Path.Combine(Path.GetTempPath(), "RentaZoServerJobData");

		private ServerJobManager()
		{
		}

		/// <summary>
		/// Registers the job and starts it on the thread pool under the given session (null: the system user).
		/// </summary>
		public Guid StartJob(IJob job, ISessionKey sessionKey)
		{
			if (job == null)
				throw new ArgumentNullException("job");

			ServerJob serverJob = new ServerJob(job);
			lock (jobs)
				jobs[job.JobInfo.JobId] = serverJob;

			ThreadPool.QueueUserWorkItem(o => job.Execute(o), new JobStartInfo(true, sessionKey));
			return job.JobInfo.JobId;
		}

		public JobInfo GetJob(Guid jobId)
		{
			return getJob(jobId).Job.JobInfo.CloneAndFixNonserializableException();
		}

		/// <summary>
		/// The jobs of the first list as they are now, and those of the second list that have finished; unknown ids
		/// are left out.
		/// </summary>
		public JobInfo[] GetJobUpdates(Guid[] jobIdsAllChanges, Guid[] jobIdsIsFinished)
		{
			List<JobInfo> result = new List<JobInfo>();
			foreach (ServerJob job in findJobs(jobIdsAllChanges))
				result.Add(job.Job.JobInfo.CloneAndFixNonserializableException());
			foreach (ServerJob job in findJobs(jobIdsIsFinished))
			{
				if (job.Job.JobInfo.IsExecutionFinished)
					result.Add(job.Job.JobInfo.CloneAndFixNonserializableException());
			}
			return result.ToArray();
		}

		/// <summary>
		/// The finished jobs among the given ones, each with its error message (null when it succeeded).
		/// </summary>
		public FinishedJobInfo[] GetInfoOnFinishedJobs(Guid[] jobIds)
		{
			return findJobs(jobIds)
				.Where(job => job.Job.JobInfo.IsExecutionFinished)
				.Select(job => new FinishedJobInfo(job.Job.JobInfo.JobId, job.Job.JobInfo.HadException ? job.Job.JobInfo.Exception.Message : null))
				.ToArray();
		}

		public void CancelJob(Guid jobId)
		{
			getJob(jobId).Job.Cancel();
		}

		public void CancelJobs(Guid[] jobIds)
		{
			foreach (Guid jobId in jobIds)
				CancelJob(jobId);
		}

		/// <summary>
		/// The result of a finished job; the job is disposed and forgotten, with what was uploaded under its id.
		/// </summary>
		public object EndJob(Guid jobId)
		{
			ServerJob job = getJob(jobId);
			if (!job.Job.JobInfo.IsExecutionFinished)
				throw new InvalidOperationException("The job is not yet finished.");

			object result = job.Job.Result;
			lock (jobs)
				jobs.Remove(jobId);
			job.Job.JobInfo.IsClosed = true;
			job.Dispose();

			string transferFile = getTransferFile(jobId);
			if (File.Exists(transferFile))
				File.Delete(transferFile);
			return result;
		}

		public void EndJobVoid(Guid jobId)
		{
			EndJob(jobId);
		}

		public object[] EndJobs(Guid[] jobIds)
		{
			return jobIds.Select(EndJob).ToArray();
		}

		/// <summary>
		/// The result of a finished job, which stays registered.
		/// </summary>
		public object GetResultOfFinishedJob(Guid id)
		{
			ServerJob job = getJob(id);
			if (!job.Job.JobInfo.IsExecutionFinished)
				throw new InvalidOperationException("The job is not yet finished.");
			return job.Job.Result;
		}

		/// <summary>
		/// Notifies the caller of the WCF call (its callback channel) of the job's changes in the given mode.
		/// </summary>
		public void SetJobNotificationMode(Guid jobId, JobNotificationModeEnum jobNotificationMode)
		{
			if (OperationContext.Current == null)
				throw new InvalidOperationException("The notification mode without a callback is set through a service call only.");
			SetJobNotificationMode(jobId, jobNotificationMode, OperationContext.Current.GetCallbackChannel<IJobChangedCallback>());
		}

		/// <summary>
		/// Notifies the callback of the job's changes: of every change (AnyChange, NoChange), of its end
		/// (Finished), or no more (NoNotification).
		/// </summary>
		public void SetJobNotificationMode(Guid jobId, JobNotificationModeEnum jobNotificationMode, IJobChangedCallback jobChangedClientCallback)
		{
			getJob(jobId).SetNotification(jobChangedClientCallback, jobNotificationMode);
		}

		/// <summary>
		/// Writes sentBytes bytes of data at offset into what is uploaded under the id.
		/// </summary>
		public void SendBytes(Guid id, byte[] data, int sentBytes, long offset)
		{
			Directory.CreateDirectory(transferFolder);
			using (FileStream fs = new FileStream(getTransferFile(id), FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
			{
				fs.Seek(offset, SeekOrigin.Begin);
				fs.Write(data, 0, sentBytes);
			}
		}

		public int GetBytes(Guid id, out byte[] data, out long fileSize, long offset)
		{
			return GetBytes2(id, chunkSize, out data, out fileSize, offset);
		}

		/// <summary>
		/// Up to byteCount bytes from offset of the job's downloadable result, or of what was uploaded under the id.
		/// </summary>
		public int GetBytes2(Guid id, int byteCount, out byte[] data, out long fileSize, long offset)
		{
			ServerJob job;
			lock (jobs)
				jobs.TryGetValue(id, out job);
			if (job != null && job.Job is ISupportDownloadableResult)
				return readChunk(((ISupportDownloadableResult)job.Job).ResultStream, byteCount, out data, out fileSize, offset);

			string transferFile = getTransferFile(id);
			if (!File.Exists(transferFile))
				throw new JobDoesNotExistException("No job or data with the id " + id);
			using (FileStream fs = new FileStream(transferFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				return readChunk(fs, byteCount, out data, out fileSize, offset);
		}

		public GetBytes3Response GetBytes3(Guid id, int byteCount, long offset)
		{
			GetBytes3Response response = new GetBytes3Response();
			response.ReadResult = GetBytes2(id, byteCount, out response.Data, out response.FileSize, offset);
			return response;
		}

		public int GetJobResultBytes(Guid jobId, out byte[] data, out long dataSize, long offset)
		{
			ISupportDownloadableResult job = getJob(jobId).Job as ISupportDownloadableResult;
			if (job == null)
				throw new InvalidOperationException("The job has no downloadable result.");
			return readChunk(job.ResultStream, chunkSize, out data, out dataSize, offset);
		}

		/// <summary>
		/// Keeps the given heavy resources of the server loaded (their lifetime starts again).
		/// </summary>
		public void ExtendLifetimeOfResources(Guid[] lifecycleManagedResourceGuids)
		{
			if (HrLifecycleManager.Instance == null)
				return;
			foreach (Guid resourceGuid in lifecycleManagedResourceGuids)
				HrLifecycleManager.Instance.ExtendResourceLifetime(resourceGuid);
		}

		/// <summary>
		/// Answers, so that the client knows the server is reachable.
		/// </summary>
		public void Ping2()
		{
		}

		#region Implementation

		private ServerJob getJob(Guid jobId)
		{
			ServerJob job;
			lock (jobs)
			{
				if (!jobs.TryGetValue(jobId, out job))
					throw new JobDoesNotExistException("No job with the id " + jobId);
			}
			return job;
		}

		private List<ServerJob> findJobs(Guid[] jobIds)
		{
			List<ServerJob> found = new List<ServerJob>();
			if (jobIds == null)
				return found;
			lock (jobs)
			{
				foreach (Guid jobId in jobIds)
				{
					ServerJob job;
					if (jobs.TryGetValue(jobId, out job))
						found.Add(job);
				}
			}
			return found;
		}

		private string getTransferFile(Guid id)
		{
			return Path.Combine(transferFolder, id.ToString()); // named by the id alone, as the older server handlers name their files in JobStoragePath
		}

		private static int readChunk(Stream stream, int byteCount, out byte[] data, out long size, long offset)
		{
			data = new byte[byteCount];
			size = stream == null ? 0 : stream.Length;
			if (stream == null || offset >= size)
				return 0;
			stream.Seek(offset, SeekOrigin.Begin);
			return stream.Read(data, 0, byteCount);
		}

		/// <summary>
		/// A running or finished job with the callbacks that follow it.
		/// </summary>
		private sealed class ServerJob : IDisposable
		{
			private readonly Dictionary<IJobChangedCallback, JobNotificationModeEnum> callbacks = new Dictionary<IJobChangedCallback, JobNotificationModeEnum>();

			public ServerJob(IJob job)
			{
				Job = job;
				Job.JobInfo.JobStatusChanged += jobInfo_JobStatusChanged;
			}

			public IJob Job { get; private set; }

			public void SetNotification(IJobChangedCallback callback, JobNotificationModeEnum mode)
			{
				lock (callbacks)
				{
					if (mode == JobNotificationModeEnum.NoNotification)
						callbacks.Remove(callback);
					else
						callbacks[callback] = mode;
				}
			}

			private void jobInfo_JobStatusChanged(JobInfo jobInfo)
			{
				KeyValuePair<IJobChangedCallback, JobNotificationModeEnum>[] toNotify;
				lock (callbacks)
					toNotify = callbacks.Where(c => c.Value != JobNotificationModeEnum.Finished || jobInfo.IsExecutionFinished).ToArray();
				if (toNotify.Length == 0)
					return;

				JobChangesInfo changes = new JobChangesInfo
				{
					IdsOfJobsChanged = new Guid[] { jobInfo.JobId },
					JobsChanged = new JobInfo[] { jobInfo.CloneAndFixNonserializableException() }
				};
				foreach (var callback in toNotify)
				{
					try
					{
						callback.Key.JobsChanged(changes);
					}
					catch (Exception ex)
					{
						// A client that cannot be reached any more is not notified again.
						Log.WriteWarning("ServerJobManager: job change notification failed: " + ex.Message);
						lock (callbacks)
							callbacks.Remove(callback.Key);
					}
				}
			}

			public void Dispose()
			{
				Job.JobInfo.JobStatusChanged -= jobInfo_JobStatusChanged;
				lock (callbacks)
					callbacks.Clear();
				Job.Dispose();
			}
		}

		#endregion
	}
}
