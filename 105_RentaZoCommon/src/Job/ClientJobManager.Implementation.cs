namespace RentaZo.Common.Job
{
	using System;
	using System.IO;
	using RentaZo.Common.Remoting;
	using RentaZo.Controls.Job;
	using Bridarix.Utils;
	using System.Threading;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;
	using System.Windows.Forms;

	/// <summary>
	/// What the client app uses to communicate with job servers and instantly spawned local jobs.
	/// </summary>
	public class ClientJobManager : MarshalByRefObject, IJobChangedCallback
	{
		/// <remarks/>
		public delegate void JobChangedDelegate(JobInfo jobInfo);
		/// <remarks/>
		public delegate void MultipleJobChangesDelegate(JobChangesInfo jobChangeInfo);
		/// <remarks/>
		public delegate void SimpleJobEventDelegate(Guid jobGuid);

		#region hold instance and timers
		/// <summary>
		/// Created during static initialization, so the maintenance timer starts with the type. Its
		/// first tick comes two minutes after first use and then repeats every two minutes.
		/// </summary>
		private static ClientJobManager _instance = new ClientJobManager();
		/// <summary>
		/// Get the solitary instance of this singleton.
		/// </summary>
		public static ClientJobManager Instance { get { return _instance; } }

		/// <summary>
		/// Creates the instance (its static initialization) on a pool thread (120's RentaZoApp starts the job services so).
		/// </summary>
		public static System.Threading.Tasks.Task EnsureCreatedAsync() => System.Threading.Tasks.Task.Run(() => { _ = Instance; });

		/// <summary>
		/// A task that follows the server job (registered here, not listed in the task tracker) on a pool thread and gives
		/// its result once it has finished, or its error (120's online project file system, archives and package hub).
		/// </summary>
		public System.Threading.Tasks.Task<T> CreateTaskFromServerJob<T>(string serverUrl, Guid jobId)
		{
			RegisterServerJob(serverUrl, jobId, false);
			return System.Threading.Tasks.Task.Run(() =>
			{
				JobInfo info = WaitForJobToFinish(jobId, false, false);
				object result = EndJob(jobId);
				if (info.HadException)
					throw info.Exception;
				return (T)result;
			});
		}

		private readonly TimeSpan maintenanceTimeInterval = new TimeSpan(0, 2, 0);
		private bool			  shuttingDown;
		private System.Threading.Timer			  maintenanceTimer;

		private ClientJobManager()
		{
			this.maintenanceTimer = new System.Threading.Timer(this.maintenanceCallback, null,
					this.maintenanceTimeInterval,
					this.maintenanceTimeInterval);
		}

		/// <summary>
		/// Periodic cleanup. Finished local jobs that are unattended or unlisted are ended and finished unlisted remote jobs are
		/// removed. Suspended local jobs are skipped so they stay available to resume.
		/// </summary>
		private void maintenanceCallback(object state)
		{
			List<Guid> removables = new List<Guid>();

			//first remove locak jobs that have finished because of error or abort
			lock (((ICollection)this.localJobs).SyncRoot)
				foreach (ClientJobExecutionInfo resumableJobExecInfo in this.localJobs.Values)
					if (resumableJobExecInfo.JobInfo.IsExecutionFinished && !resumableJobExecInfo.JobInfo.IsSuspended)
						if (		resumableJobExecInfo.JobInfo.UnattendedJob
							|| (	resumableJobExecInfo.FinishedOn != DateTime.MinValue
								&& DateTime.Now - resumableJobExecInfo.FinishedOn > new TimeSpan(0, 1, 0) // one minute
							))
							removables.Add(resumableJobExecInfo.JobInfo.JobId);		

			// IDs are gathered first and ended afterwards, so localJobs is not modified while it
			// is being enumerated.
			foreach (Guid removableID in removables)
			{
				ClientJobInfo listedInfo;
				ClientJobInfosForServer listedServerInfo;
				if (this.jobs.TryGetJobByID(removableID, out listedInfo, out listedServerInfo, false)
					&& listedInfo.ShowInTaskTracker && !listedInfo.JobInfo.UnattendedJob)
					continue;
				this.EndJob(removableID);
			}

			//then remove jobs for which this worker process was the only communicator
			removables = new List<Guid>();
			lock (this.jobs.SyncRoot)
				foreach (ClientJobInfosForServer serverInfo in this.jobs)
					foreach (KeyValuePair<Guid, ClientJobInfo> remotejobInfo in serverInfo.Jobs)
						if (remotejobInfo.Value.JobInfo.IsExecutionFinished && !remotejobInfo.Value.ShowInTaskTracker)
							if (	remotejobInfo.Value.JobInfo.UnattendedJob
								|| (	remotejobInfo.Value.FinishedOn != DateTime.MinValue
									&& DateTime.Now - remotejobInfo.Value.FinishedOn > new TimeSpan(1, 0, 0) // 1 hour
								))
								removables.Add(remotejobInfo.Value.JobId);						

			foreach (Guid removableID in removables)
				try { this.removeJob(removableID, true); }
				catch (JobDoesNotExistException) { lock (this.jobs.SyncRoot) this.jobs.Remove(removableID, false); }
				catch (Exception ex) { Log.WriteError(string.Format("Job '{0}' could not be removed.", removableID), ex); }
		}
		#endregion hold instance and timers
		
		#region to support local jobs and show changes of remote jobs
		/// <summary>
		/// ClientJobInfosForServer index by server URL.
		/// </summary>
		private JobListPerServer jobs = new JobListPerServer();
		
		private readonly TimeSpan localJobChangedTimeInterval = new TimeSpan(0, 0, 0, 0, 500);
		private Dictionary<Guid, ClientJobExecutionInfo> localJobs = new Dictionary<Guid,ClientJobExecutionInfo>();
		private RemoteCachedObject<IServerJobManager> remoteProxy = new RemoteCachedObject<IServerJobManager>("ServerJobManager");
		private bool localJobChangedTimerRunning = false;
		private System.Threading.Timer localJobChangedTimer;
		private ClientJobManager.MultipleJobChangesDelegate anyJobChangedDelegates = null;

		/// <summary>
		/// One-shot timer callback that forwards status changes of local jobs. Remote jobs report
		/// through JobsChanged instead.
		/// </summary>
		private void checkLocalJobsCallback(Object state)
		{
			if (this.shuttingDown)
				return;

			List<JobInfo>	changedJobInfosVisibleInListing = new List<JobInfo>();
			List<Guid>		changedJobIDsVisibleInListing = new List<Guid>();
			List<ClientJobInfo> changedJobs = new List<ClientJobInfo>();

			// The locks are taken in this order, jobs and then localJobs. Keep the same order
			// elsewhere.
			lock (this.jobs.SyncRoot)
			{
				lock (((ICollection)this.localJobs).SyncRoot)
					foreach (ClientJobExecutionInfo localJobInfo in this.localJobs.Values)
					{
						ClientJobInfo			serverRegisteredJobInfo;
						ClientJobInfosForServer serverInfo;
						this.jobs.TryGetJobByIDNoLock(localJobInfo.JobInfo.JobId, out serverRegisteredJobInfo, out serverInfo, false);

						if (localJobInfo.JobStatusChanged)
						{
							changedJobs.Add(serverRegisteredJobInfo);
							if (serverRegisteredJobInfo.ShowInTaskTracker)
							{
								changedJobInfosVisibleInListing.Add(localJobInfo.JobInfo);
								changedJobIDsVisibleInListing.Add(localJobInfo.JobInfo.JobId);
							}

							// Reset while still under the lock, so a change is reported once per
							// tick.
							localJobInfo.ResetJobChanged();
						}
					}
			}

			// Change handlers run after both locks are released, so a handler can call back into
			// this manager.
			foreach (ClientJobInfo serverRegisteredJobInfo in changedJobs)
				serverRegisteredJobInfo.OnChanged(serverRegisteredJobInfo.JobInfo);

			if (changedJobInfosVisibleInListing.Count > 0 && this.anyJobChangedDelegates != null)
			{
				this.anyJobChangedDelegates(new JobChangesInfo { IdsOfJobsChanged =
					changedJobIDsVisibleInListing.ToArray(), JobsChanged =
					changedJobInfosVisibleInListing.ToArray() });
			}

			if (changedJobInfosVisibleInListing.Count > 0)
				this.UpdateJobsSummary();

			// The timer stops when no local jobs remain. RegisterLocalJob starts it again through
			// localJobChangedTimerRunning.
			lock (((ICollection)this.localJobs).SyncRoot)
			{
				if (this.localJobs.Count == 0)
				{
					this.localJobChangedTimerRunning = false;
					this.localJobChangedTimer.Change(-1, -1);
				}
				else // because once the timer is finished, it never gets called back unless a new callback is set
					this.localJobChangedTimer = new System.Threading.Timer(this.checkLocalJobsCallback, null,
						this.localJobChangedTimeInterval,
						new TimeSpan(0, 0, 0, 0, -1)); // also, for some reason, it wouldn't with an infinity TimeSpan in the ctor
			}
		}
		#endregion to support local jobs and show changes of remote jobs

		#region resumable jobs

		/// <summary>
		/// The place where the job state files are put and are looked up at startup.
		/// </summary>
		private static string JobsStatusStoragePath
		{ get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName); } }
		/// <summary>
		/// Serialize the job's state.
		/// Job's state change event hook.
		/// </summary>
		private void resumableJob_ResumableJobStateChanged(Guid jobId, ResumableJobStateBase newState)
		{
			// how do we make sure this never happens any moment when control is taken away from this thread
			// and more importantly away from the process
			// in such a case the job state file could be left in an uncomplete state

			try
			{
				// The state is serialized to a .tmp file first. The existing .mqjob file is
				// replaced only after serialization has succeeded.
				string filePath			= Path.Combine(JobsStatusStoragePath, jobId + ".mqjob");
				string tmpFilePath		= Path.Combine(JobsStatusStoragePath, jobId + ".mqjob.tmp");
				SerializationHelper.SerializeBinary(newState, tmpFilePath);
				if (File.Exists(filePath))
					File.Delete(filePath);
				File.Move(tmpFilePath, filePath);
			}
			catch (Exception ex)
			{
				// A failed save is only logged, so the job keeps running with its previous state
				// file.
				Log.WriteError(string.Format("Resumable job '{0}' save state failed.", jobId), ex);
			}
		}

		/// <summary>
		/// Remove the job state file if the job has finished with no error and not cancelled.
		/// </summary>
		private void onLocalResumableJobFinishedCancelledHadException(JobInfo info)
		{
			// The state file is deleted on success, on error, or on a cancel made outside
			// shutdown. A cancel made by UnInitialize keeps the file, so the job is resumed at the
			// next start.
			if (		info.IsExecutionFinished && !info.IsCancelled
				||	(info.IsCancelled && !shuttingDown)
				||	info.HadException)
			{
				string filePath = Path.Combine(JobsStatusStoragePath, info.JobId + ".mqjob");
				if (File.Exists(filePath))
					File.Delete(filePath);
			}
		}

		/// <summary>
		/// Restore and resume jobs from the ones sitting in this the worker process application data dir.
		/// </summary>
		/// <returns>True if any job has started.</returns>
		private bool resumeAllSuspendedJobsOnStartup()
		{
			bool ret = false;
			DirectoryInfo di = new DirectoryInfo(JobsStatusStoragePath);
			foreach (FileInfo fi in di.GetFiles("*.mqjob"))
			{
				// True as soon as any state file exists, even when resuming that job then fails.
				ret = true;

				try
				{
					ResumableJobStateBase state = (ResumableJobStateBase)SerializationHelper.DeserializeBinary(
						typeof(ResumableJobStateBase), fi.FullName);
					IResumableJob job = state.GetJobPrototypeWithThisState();
					// The file is deleted before the job is registered. The resumed job writes a
					// new one on its next state change.
					File.Delete(fi.FullName);
					job.JobInfo.LogInfo(CommonProgressTexts.Resuming);
					// Registering queues the job on the thread pool, so it runs right away.
					ClientJobManager.Instance.RegisterLocalJob((IJob)job);
				}
				catch (Exception ex)
				{ Log.WriteError(string.Format("Job '{0}' could not be resumed (instantiated).", fi.FullName), ex); }
			}
			return ret;
		}

		/// <summary>
		/// Make a string of the state of all running jobs.
		/// </summary>
		public string GetJobsStatusListAsString()
		{
			StringBuilder sb = new StringBuilder();
			string res;
			lock (((ICollection)this.localJobs).SyncRoot)
				foreach (ClientJobExecutionInfo executionInfo in this.localJobs.Values)
				{
					// Precedence of the reported status: exception, suspended, cancelled,
					// finished, and otherwise current progress.
					res = "";
					if (executionInfo.JobInfo.HadException)
						res = executionInfo.JobInfo.Exception.Message;
					else if (executionInfo.JobInfo.IsSuspended)
						res = RentaZoResourceManager.Instance.GetResFxString("JobStatus.Suspended");
						else if (executionInfo.JobInfo.IsCancelled)
						res = RentaZoResourceManager.Instance.GetResFxString("JobStatus.Cancelled");
						else if (executionInfo.JobInfo.IsFinishedsuccessfully)
						res = RentaZoResourceManager.Instance.GetResFxString("JobStatus.Finished");
						else
						res = executionInfo.JobInfo.CurrentGlobalProgress.ToString();

					sb.AppendLine(string.Format("{0}: {1}",
						executionInfo.JobInfo.Description, res));
				}
			return sb.ToString();
		}

		#endregion Resumable jobs
		
		#region public members e.g. RegisterServerJob, RegisterLocalJob, GetJobInfo, etc.
		private object showJobListFormOnLoadLock = new object();
		private bool showJobListFormOnLoad;

		/// <summary>
		/// Do the initializations that have to be done after the client app is set up.
		/// </summary>
		public void Initialize()
		{
			// Only ever sets the flag to true. Clearing it is left to the setter.
			if (this.resumeAllSuspendedJobsOnStartup())
				this.showJobListFormOnLoad = true;
		}
		/// <summary>
		/// It must be set true with a flag, thread safely.
		/// </summary>
		public bool ShowJobListFormOnLoad
		{
			get { lock (this.showJobListFormOnLoadLock) return this.showJobListFormOnLoad; }
			set { lock (this.showJobListFormOnLoadLock) this.showJobListFormOnLoad = value; }
		}

		/// <summary>
		/// Stop everything; we are outa here.
		/// Currently cancel local jobs.
		/// </summary>
		public void UnInitialize()
		{
			// Set first, so the local-jobs timer stops rescheduling and the finished handler keeps
			// state files.
			this.shuttingDown = true;
			// let's check here whether there are running local jobs at all
			lock (((ICollection)this.localJobs).SyncRoot)
				foreach (ClientJobExecutionInfo info in this.localJobs.Values)
					if (!info.JobInfo.IsExecutionFinished)
					{
						// Marked suspended before cancelling. The cancel then keeps the state
						// file, and maintenance does not remove the job.
						info.JobInfo.IsSuspended = true;
						info.JobInfo.LogInfo(CommonProgressTexts.Suspended);

						//and cancel them
						info.Job.Cancel();
					}
		}
		
		/// <summary>
		/// Register an async job that has arrived in the context of an existing job 
		/// by the new process that was responsible for the first job.
		/// </summary>
		public void RegisterServerJob(string urlOfServer, Guid serverJobId, bool includeInListing)
		{
			// An empty URL or Guid.Empty is rejected with ArgumentNullException.
			if (string.IsNullOrEmpty(urlOfServer) || serverJobId == Guid.Empty)
				throw new ArgumentNullException();

			IServerJobManager serverJobManager = (IServerJobManager)RemotingClientHelper.Instance.GetObject(
				typeof(IServerJobManager), urlOfServer, "ServerJobManager");

			// This blocks on a remote call to fetch the current job state before the job is
			// registered.
			JobInfo serverJobInfo = serverJobManager.GetJob(serverJobId);
			ClientJobInfo jobInfo = ClientJobInfo.CreateForServerJob(serverJobInfo, urlOfServer, includeInListing);

			lock (this.jobs.SyncRoot)
			{
				this.jobs.Add(urlOfServer, jobInfo);

				if (includeInListing)
					this.UpdateJobsSummary();
			}

			// setup notification from the server site immediately
			if (this.anyJobChangedDelegates != null)
			{
				if (includeInListing)
				{
					ClientJobInfosForServer s;
					this.jobs.TryGetJobByID(serverJobId, out jobInfo, out s, true);
					// The server is asked for change notifications only on the first subscription
					// to this job.
					if (jobInfo.SubsribedToChanged(null)) // otherwise it is already set
						s.ServerJobManager.SetJobNotificationMode(jobInfo.JobId, JobNotificationModeEnum.AnyChange, this);
					this.anyJobChangedDelegates(new JobChangesInfo
					{ IdsOfJobsChanged = new Guid[1] { jobInfo.JobId }, JobsChanged = new JobInfo[1] { jobInfo.JobInfo } });
				}
			}
		}

		/// <summary>
		/// Register an async job that was spawned in the process of the server.
		/// </summary>
		public void RegisterLocalJob(IJob job)
		{
			RegisterLocalJob(job, true);
		}
		/// <summary>
		/// Register an async job that was spawned in the process of the server.
		/// NOTE: will be silent if the job is registered already.
		/// </summary>
		public void RegisterLocalJob(IJob job, bool includeInListing)
		{
			RegisterLocalJob(job, includeInListing, null);
		}
		/// <summary>
		/// Register a local job that runs with the given session (null: the system user).
		/// </summary>
		public void RegisterLocalJob(IJob job, bool includeInListing, RentaZo.Common.Interfaces.ISessionKey sessionKey)
		{
			if (job == null)
				throw new ArgumentNullException();

			ClientJobInfo jobInfo = ClientJobInfo.CreateForLocalJob(job.JobInfo, includeInListing);
			ClientJobExecutionInfo execInfo = new ClientJobExecutionInfo(job);

			// Registering the same ID again replaces the execution info in localJobs.
			lock (((ICollection)this.localJobs).SyncRoot)
				this.localJobs[job.JobInfo.JobId] = execInfo;
			lock (this.jobs.SyncRoot)
				this.jobs.Add("local", jobInfo);

			this.UpdateJobsSummary();

			IResumableJob resumableJob = job as IResumableJob;
			if (resumableJob != null)
			{
				// Resumable jobs persist every state change, and their state file is cleaned up
				// once they finish.
				resumableJob.ResumableContext.ResumableJobStateChanged += this.resumableJob_ResumableJobStateChanged;
				this.SubsribeToJobChange(job.JobInfo.JobId, this.onLocalResumableJobFinishedCancelledHadException);
			}

			// Only one timer chain runs at a time. The callback re-creates it while local jobs
			// exist.
			lock (((ICollection)this.localJobs).SyncRoot)
				if (!this.localJobChangedTimerRunning)
				{
					// For some reason, it wouldn't with an infinity TimeSpan in the ctor
					this.localJobChangedTimer = new System.Threading.Timer(this.checkLocalJobsCallback, null,
							this.localJobChangedTimeInterval, new TimeSpan(0, 0, 0, 0, -1));
					this.localJobChangedTimerRunning = true;
				}

			// start the job async
			ThreadPool.QueueUserWorkItem(o => job.Execute(o), new JobStartInfo(false, sessionKey));

			if (this.anyJobChangedDelegates != null)
				this.anyJobChangedDelegates(new JobChangesInfo
					{ IdsOfJobsChanged = new Guid[1] { jobInfo.JobId }, JobsChanged = new JobInfo[1] { jobInfo.JobInfo } });
		}
		/// <summary>
		/// Start an Suspended job that was spawned locally.
		/// </summary>
		/// <exception cref="JobDoesNotExistException">If in the jobs list there's no such job.</exception>
		public void ResumeJob(Guid jobId)
		{
			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			this.jobs.TryGetJobByID(jobId, out info, out serverInfo, true);

			// Only suspended jobs can be resumed, and only local ones. A remote job throws
			// NotImplementedException.
			if (!info.JobInfo.IsSuspended)
				throw new InvalidOperationException("Only suspended job can be resumed.");

			if (serverInfo.IsLocalJobs)
				ThreadPool.QueueUserWorkItem(o => this.localJobs[jobId].Job.Execute(o), new JobStartInfo(false));
			else
				throw new NotImplementedException("Only local job can be suspended and resumed.");
		}

		/// <summary>
		/// Is the job finished? Local or remote, it does not matter.
		/// </summary>
		/// <exception cref="JobDoesNotExistException">If in the jobs list there's no such job.</exception>
		public bool GetIsJobFinished(Guid jobId)
		{
			JobInfo jobInfo;
			return this.GetIsJobFinished(jobId, out jobInfo);
		}
		
		public bool GetIsJobFinished(Guid jobId, out JobInfo jobInfo)
		{
			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			this.jobs.TryGetJobByID(jobId, out info, out serverInfo, true);

			// Local job info is live, so no refresh is needed.
			if (serverInfo.IsLocalJobs)
			{
				jobInfo = info.JobInfo;
				return jobInfo.IsExecutionFinished;
			}
				
			// else use cache
			//If the cached data is too old (it's set in JobChangedDelegates), get the jobinfo from the server immediately.
			//However, if the event firing state is such that the client app can know about the finished job
			//by that event, it will.
			//Note - that the separate 'JobHadException' link is surely subsumed by this, but let's put it there for robustness anyway.
			if (info.IsJobInfoOlderThanAFewSeconds())
				info.OnChanged(serverInfo.ServerJobManager.GetJob(jobId));
			
			jobInfo = info.JobInfo;
			return jobInfo.IsExecutionFinished;
		}

		/// <summary>
		/// Cancel an asynchronous job. It no problem to do this method on any kind of job.
		/// </summary>
		/// <exception cref="JobDoesNotExistException">If in the jobs list there's no such job.</exception>
		public void CancelJob(Guid jobId)
		{
			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			this.jobs.TryGetJobByID(jobId, out info, out serverInfo, true);

			if (serverInfo.IsLocalJobs)
				lock (((ICollection)this.localJobs).SyncRoot)
					this.localJobs[jobId].Job.Cancel();
			else
				serverInfo.ServerJobManager.CancelJob(jobId);

			// Counts are refreshed immediately, though the cancel may not have finished yet.
			this.UpdateJobsSummary();
		}

		/// <summary>
		/// Cancels the job on its server if it is a server job; local jobs are left alone.
		/// </summary>
		public void CancelIfServerJob(Guid jobId)
		{
			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			if (this.jobs.TryGetJobByID(jobId, out info, out serverInfo, false) && !serverInfo.IsLocalJobs)
				serverInfo.ServerJobManager.CancelJob(jobId);
		}

		/// <summary>
		/// Shows the job list window with the given job selected.
		/// </summary>
		public void ShowTaskTrackerWindow(Guid jobId)
		{
			JobsListForm.ShowJobsListForm(jobId);
		}

		/// <summary>
		/// Free up a job (all kind). Do not call when you are still waitng for the job to finish.
		/// </summary>
		/// <exception cref="JobIsNotFinishedException">If the job is not fiished yet</exception>
		public object EndJob(Guid jobId)
		{
			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			// An unknown ID returns null instead of throwing.
			if (!this.jobs.TryGetJobByID(jobId, out info, out serverInfo, false))
				return null;

			return this.endJob(serverInfo, info);
		}
		private object endJob(ClientJobInfosForServer serverInfo, ClientJobInfo clientJobInfo)
		{
			object ret = null;
			if (serverInfo.IsLocalJobs)
				// The same order as the local job timer, jobs and then localJobs: the change handlers
				// called below take the jobs lock (a progress form closed on finish unsubscribes).
				lock (this.jobs.SyncRoot)
				lock (((ICollection)this.localJobs).SyncRoot)
				{
					// A local job must be finished before it can be ended. Otherwise
					// InvalidOperationException is thrown.
					if (!clientJobInfo.JobInfo.IsExecutionFinished)
						throw new InvalidOperationException("The job is not yet finished.");

					// The cached info is synced before IsClosed is set on it.
					clientJobInfo.OnChanged(localJobs[clientJobInfo.JobId].JobInfo);
					// The result is read before the job is disposed.
					ret = this.localJobs[clientJobInfo.JobId].Job.Result;
					this.localJobs[clientJobInfo.JobId].Job.Dispose(); // can be only local IDisposable
					clientJobInfo.JobInfo.IsClosed = true;
					this.localJobs[clientJobInfo.JobId].Dispose();	// the ResumableJobExecutionInfo
					this.localJobs.Remove(clientJobInfo.JobId);
				}
			else
			{
				// For remote jobs the result comes back from the server's EndJob.
				ret = serverInfo.ServerJobManager.EndJob(clientJobInfo.JobId);
				clientJobInfo.JobInfo.IsClosed = true;
				this.UpdateJobsSummary();
			}

			return ret;
		}

		/// <summary>
		/// Get a chunk of the job's result from server.
		/// 
		/// Returns: the number of bytes read.
		/// dataSize: the complete data size that can previously read using this method.
		/// </summary>
		/// <exception cref="JobDoesNotExistException">If in the jobs list there's no such job.</exception>
		public int GetJobResultBytes(Guid jobId, out byte[] data, out long dataSize, long offset)
		{
			data = null;
			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			this.jobs.TryGetJobByID(jobId, out info, out serverInfo, true);

			if (serverInfo.IsLocalJobs)
			{
				ISupportDownloadableResult job;
				lock (((ICollection)this.localJobs).SyncRoot)
					job = (ISupportDownloadableResult)this.localJobs[jobId].Job;

				Stream resultStream = job.ResultStream;
				// A 1 MiB buffer (1048576 bytes). The caller advances offset by the returned
				// count. For example, a 2.5 MiB stream reads 1048576 at 0, 1048576 at 1048576, and
				// 524288 at 2097152.
				data = new byte[1048576];
				if (resultStream == null)
				{
					// A job without a result stream reports size 0 and 0 bytes read.
					dataSize = 0;
					return 0;
				}
				else
				{
					resultStream.Seek(offset, SeekOrigin.Begin);
					dataSize = resultStream.Length;
					return resultStream.Read(data, 0, data.Length);
				}
			}
			else
				return serverInfo.ServerJobManager.GetJobResultBytes(jobId, out data, out dataSize, offset);
		}

		/// <summary>
		/// USE THIS FROM THE WORKER PROCESS ONLY!
		/// Get some iteration of bytes from the job result file.
		/// </summary>
		public int GetBytes(Guid jobId, out byte[] buffer, out long fileSize, long offset)
		{
			buffer = null;
			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			this.jobs.TryGetJobByID(jobId, out info, out serverInfo, true);

			if (serverInfo.IsLocalJobs)
				throw new InvalidOperationException("This call is valid for remote jobs only.");
			else
				return serverInfo.ServerJobManager.GetBytes(jobId, out buffer, out fileSize, offset);
		}
		/// <summary>
		/// Some iteration of bytes went to the server along with the call passing the enclosing data object.
		/// </summary>
		public void SendBytes(string serverUrl, Guid id, byte[] data, int sentBytes, long offset)
		{
			IServerJobManager jobMan = this.remoteProxy.GetObject(serverUrl);
			jobMan.SendBytes(id, data, sentBytes, offset);
		}

		#region event related methods
		/// <summary>
		/// Subscribe to any kind of job change happens.
		/// This is called when the 'list-managing, processing' component is set up.
		/// It cannot be unsubscribed since it will live up to process die.
		/// </summary>
		public void SubscribeToAnyJobChange(MultipleJobChangesDelegate jobChangesDlg)
		{
			if (jobChangesDlg == null)
				throw new ArgumentNullException();

			// Handlers added here are invoked from timer, remoting and caller threads.
			this.anyJobChangedDelegates += jobChangesDlg;
			lock (this.jobs.SyncRoot)
				foreach (ClientJobInfosForServer sj in this.jobs)
					foreach (ClientJobInfo job in sj.Jobs.Values)
						if (job.ShowInTaskTracker && job.SubsribedToChanged(null)) // only set if not set
							if (!sj.IsLocalJobs)
								sj.ServerJobManager.SetJobNotificationMode(job.JobId, JobNotificationModeEnum.AnyChange, this);
		}
		/// <summary>
		/// Subscribe to any kind of job change happens.
		/// This is called when the 'list-managing, processing' component is set up.
		/// It cannot be unsubscribed since it will live up to process die.
		/// </summary>
		public void UnSubscribeFromAnyJobChange(MultipleJobChangesDelegate jobChangesDlg)
		{
			if (jobChangesDlg == null)
				throw new ArgumentNullException();

			this.anyJobChangedDelegates -= jobChangesDlg;

			lock (this.jobs.SyncRoot)
				foreach (ClientJobInfosForServer sj in this.jobs)
					foreach (ClientJobInfo job in sj.Jobs.Values)
						if (job.ShowInTaskTracker)
						{
							JobNotificationModeEnum newSetting = job.UnsunscribedFromChanged(null);
							// A server call is made only when the required notification mode
							// actually changes.
							if (newSetting != JobNotificationModeEnum.NoChange)
								if (!sj.IsLocalJobs)
									sj.ServerJobManager.SetJobNotificationMode(job.JobId, newSetting, this);
						}
		}
		/// <summary>
		/// Subscribe to the changes of a particular job. 
		/// </summary>
		public void SubsribeToJobChange(Guid jobId, JobChangedDelegate jobChangedDlg)
		{
			if (jobChangedDlg == null)
				throw new ArgumentNullException();

			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			this.jobs.TryGetJobByID(jobId, out info, out serverInfo, true);

			if (info.SubsribedToChanged(jobChangedDlg)) // only set if not set
				if (!serverInfo.IsLocalJobs)
					serverInfo.ServerJobManager.SetJobNotificationMode(
						jobId, JobNotificationModeEnum.AnyChange, this);
		}
		/// <summary>
		/// Subscribe from the changes of a particular job. 
		/// </summary>
		public void UnsubscribeFromJobChange(Guid jobId, JobChangedDelegate jobChangedDlg)
		{
			if (jobChangedDlg == null)
				throw new ArgumentNullException();

			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			this.jobs.TryGetJobByID(jobId, out info, out serverInfo, true);
			JobNotificationModeEnum newSetting = info.UnsunscribedFromChanged(jobChangedDlg);
			if (newSetting != JobNotificationModeEnum.NoChange)
				if (!serverInfo.IsLocalJobs)
					serverInfo.ServerJobManager.SetJobNotificationMode(jobId, newSetting, this);
		}
		/// <summary>
		/// Subscribe to the finish event of the job.
		/// </summary>
		public void SubsribeToJobFinished(Guid jobId, JobChangedDelegate jobChangedDlg)
		{
			if (jobChangedDlg == null)
				throw new ArgumentNullException();

			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			this.jobs.TryGetJobByID(jobId, out info, out serverInfo, true);

			if (info.SubsribedToFinished(jobChangedDlg)) // only set if not set
				if (!serverInfo.IsLocalJobs)
					serverInfo.ServerJobManager.SetJobNotificationMode(
						jobId, JobNotificationModeEnum.Finished, this);
		}
		/// <summary>
		/// Unsubscribe from the finish event of the job.
		/// </summary>
		public void UnsubscribeFromFinished(Guid jobId, JobChangedDelegate jobChangedDlg)
		{
			if (jobChangedDlg == null)
				throw new ArgumentNullException();

			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			this.jobs.TryGetJobByID(jobId, out info, out serverInfo, true);
			JobNotificationModeEnum newSetting = info.UnsunscribedFromFinished(jobChangedDlg);
			if (newSetting != JobNotificationModeEnum.NoChange)
				if (!serverInfo.IsLocalJobs)
					serverInfo.ServerJobManager.SetJobNotificationMode(jobId, newSetting, this);
		}
		#endregion event related methods

		/// <summary>
		/// Get a chunk of info on all jobs on all job servers an all local jobs.
		/// </summary>
		public ClientJobInfoList ListAllJobs()
		{
			ClientJobInfoList ret = new ClientJobInfoList();
			lock (this.jobs.SyncRoot)
				foreach (ClientJobInfosForServer sj in this.jobs)
					foreach (ClientJobInfo job in sj)
						if (job.ShowInTaskTracker)
							ret.Add(job);
			return ret;
		}

		/// <summary>
		/// Wait for the job to finish or progress.
		/// </summary>
		public JobInfo WaitForJobToFinish(
			Guid jobId, bool followProgress, bool runMessageLoop,
			MQFunc<bool> exitPredicate = null)
		{
			ClientJobInfo info;
			ClientJobInfosForServer serverInfo;
			this.jobs.TryGetJobByID(jobId, out info, out serverInfo, true);

			// An already finished job returns without subscribing.
			if (this.GetIsJobFinished(jobId))
				return info.JobInfo;

			// Created before subscribing, so handlerForFinishedWaitHandle never finds it null
			// while this wait is set up.
			info.WaitHandleForFinished = new ManualResetEvent(false);
			try
			{
				// set up notification about the job
				if (followProgress)
					this.SubsribeToJobChange(jobId, this.handlerForFinishedWaitHandle);
				else
					this.SubsribeToJobFinished(jobId, this.handlerForFinishedWaitHandle);

				// normally we always hit an exit point

				DateTime lastRefreshJobInfo = DateTime.Now;
				do
				{
					if (runMessageLoop)
						Application.DoEvents();

					// the event firing from the server notifies us already, but to make sure
					// lost job infos do not leave us in suspense, we synchronously check anyway
					if (DateTime.Now - lastRefreshJobInfo > TimeSpan.FromSeconds(30)) // half a minute
					{
						if (this.GetIsJobFinished(jobId)) // this will trigger updating the jobinfo, which will set the waithandle
							return info.JobInfo;
						lastRefreshJobInfo = DateTime.Now;
					}

					if (exitPredicate != null && exitPredicate())
						return info.JobInfo;

					// A job error is rethrown to the waiting caller.
					if (info.JobInfo.HadException)
						throw info.JobInfo.Exception;
				} while (!info.WaitHandleForFinished.WaitOne(300, false));

				if (info.JobInfo.HadException)
					throw info.JobInfo.Exception;

				return info.JobInfo;
			}
			finally
			{
				// Always unsubscribes, including on return, exception or exit by predicate.
				if (followProgress)
					this.UnsubscribeFromJobChange(jobId, this.handlerForFinishedWaitHandle);
				else
					this.UnsubscribeFromFinished(jobId, this.handlerForFinishedWaitHandle); 
			}
		}

		/// <summary>
		/// Called on the event of job change or finish to set WaitHandleForFinished, if we are waiting.
		/// </summary>
		private void handlerForFinishedWaitHandle(JobInfo jobInfo)
		{
			if (jobInfo.IsExecutionFinished)
			{
				ClientJobInfo info;
				ClientJobInfosForServer serverInfo;
				this.jobs.TryGetJobByID(jobInfo.JobId, out info, out serverInfo, true);
				if (info.WaitHandleForFinished == null)
					throw new ApplicationException("The WaitHandle of the job is not initialized.");
				// Wakes WaitForJobToFinish. Only finished states signal, even when progress is
				// followed.
				info.WaitHandleForFinished.Set();
			}
		}

		/// <summary>
		/// Removing closed jobs from the server, all of which.
		/// </summary>
		public void RemoveClosed(bool includeEndedWithError)
		{
			List<Guid> idsToBeRemoved = new List<Guid>();
			lock (this.jobs.SyncRoot)
			{
				foreach (ClientJobInfosForServer sj in jobs)
					foreach (ClientJobInfo job in sj)
						if (job.JobInfo.IsExecutionFinished)
						{
							// Unattended finished jobs are ended here before the closed check, so
							// they can be removed in the same pass.
							if (job.JobInfo.UnattendedJob && !job.JobInfo.IsClosed)
								this.endJob(sj, job);

							if (job.JobInfo.IsClosed)
								if (!job.JobInfo.HadException || includeEndedWithError)
									idsToBeRemoved.Add(job.JobId);
						}

				// Removal happens after enumeration, still under the lock.
				foreach (Guid removableJobID in idsToBeRemoved)
					this.jobs.Remove(removableJobID, false);
			}
			this.UpdateJobsSummary();
		}
		/// <summary>
		/// Removing closed job from the worker, that was registered.
		/// </summary>
		/// <exception cref="JobIsNotClosedException">If this was not the last with the server.</exception>
		public void RemoveJob(Guid jobId)
		{
			this.removeJob(jobId, true);
		}
		private void removeJob(Guid jobId, bool closeIfNotClosed)
		{
			ClientJobInfo job;
			ClientJobInfosForServer sj;
			// An unknown ID is ignored.
			if (!this.jobs.TryGetJobByID(jobId, out job, out sj, false))
				return;

			// Ends the job first when needed. The public RemoveJob always passes true.
			if (job.JobInfo.UnattendedJob || closeIfNotClosed)
				if (!job.JobInfo.IsClosed)
					this.endJob(sj, job);

			// A job that is still not closed, because it is unfinished or failed to end, cannot be
			// removed.
			if (!job.JobInfo.IsClosed)
				throw new InvalidOperationException("The job is not closed (EndJob) yet, cannot be removed.");

			lock (this.jobs.SyncRoot)
				this.jobs.Remove(jobId, false);
			
			this.UpdateJobsSummary();
		}
		#endregion public members
		
		#region job changed event handler member
		/// <summary>
		/// IMPLEMENTED CALLED EVENT - to be called by the remote job manager,
		/// which runs in the context of this jobchanged callback interface.
		/// Event handler of job changes.
		/// 
		/// Events related to client apps can be done in the client job manager, 
		/// the components get notified from there.
		/// For local jobs, a timer checks for changes.
		/// </summary>
		void IJobChangedCallback.JobsChanged(JobChangesInfo changes)
		{
			try
			{
				List<Guid> visibleJobIds = new List<Guid>();
				List<JobInfo> visibleJobInfos = new List<JobInfo>();

				for (int i = 0; i < changes.IdsOfJobsChanged.Length; i++)
				{
					ClientJobInfo info;
					ClientJobInfosForServer serverInfo;
					this.jobs.TryGetJobByID(changes.IdsOfJobsChanged[i], out info, out serverInfo, false);
					// IDs not in the list are skipped. The callback may report jobs that were
					// already removed.
					if (info != null) // should should be, if we take care
					{
						info.OnChanged(changes.JobsChanged[i]);
						if (info.ShowInTaskTracker)
						{
							visibleJobIds.Add(changes.IdsOfJobsChanged[i]);
							visibleJobInfos.Add(changes.JobsChanged[i]);
						}
					}
				}
				if (this.anyJobChangedDelegates != null && visibleJobInfos.Count > 0)
					this.anyJobChangedDelegates(new JobChangesInfo { IdsOfJobsChanged = visibleJobIds.ToArray(), JobsChanged = visibleJobInfos.ToArray() });

				this.UpdateJobsSummary();
			}
			catch (Exception ex)
			{ Log.WriteError("ClientJobManager.JobsChanged resulted in error.", ex); }
		}

		void IJobChangedCallback.JobsChanged2(JobChangesInfo changes)
		{
			((IJobChangedCallback)this).JobsChanged(changes);
		}

		// No part of the client shows server broadcast messages; they are dropped here.
		void IJobChangedCallback.PushBroadcastMessage(BroadcastMessage[] messages)
		{
		}
		#endregion

		#region job summary - JobsSummaryChanged event
		/// <remarks/>
		public event EventHandler	JobsSummaryChanged;
		/// <summary>
		/// The summary of jobs shown in the app.
		/// </summary>
		public readonly JobsSummary JobsSummary = new JobsSummary();

		private void onJobsSummaryChanged()
		{
			// The handler is copied first, so an unsubscribe between the null check and the call
			// does not break it.
			EventHandler handler = this.JobsSummaryChanged;
			if (null != handler)
				handler(this, EventArgs.Empty);
		}

		public void UpdateJobsSummary()
		{
			int jobCount, jobsRunning, jobsWithError;
			lock (this.jobs.SyncRoot)
			{
				jobCount = 0;
				jobsWithError = 0;
				jobsRunning = 0;
				foreach (ClientJobInfosForServer jiForServer in this.jobs)
					foreach (ClientJobInfo jobInfo in jiForServer)
						if (jobInfo.ShowInTaskTracker)
						{
							// Only listed jobs are counted. A failed job counts both as an error
							// and as finished.
							jobCount++;
							if (jobInfo.JobInfo.HadException)
								jobsWithError++;
							if (!jobInfo.JobInfo.IsExecutionFinished)
								jobsRunning++;
						}
				// we should not use these fields here...
				this.JobsSummary.JobCount = jobCount;
				this.JobsSummary.JobsWithErrorCount = jobsWithError;
				this.JobsSummary.JobsRunningCount = jobsRunning;
			}
			// Raised after the lock is released, so listeners can query the manager.
			this.onJobsSummaryChanged();
		}
		#endregion job summary - JobsSummaryChanged event
	}
}
