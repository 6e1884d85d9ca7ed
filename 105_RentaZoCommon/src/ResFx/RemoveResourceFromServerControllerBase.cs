using System;
using System.Text;
using RentaZo.Common.Remoting;
using RentaZo.Common.Job;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.Common.Localizer;

namespace RentaZo.Common.ResFx.Legacy {
	/// <summary>
	/// Base for a resumable job that starts a remove on the server, waits for it, downloads the
	/// server's result and imports it into the local resource. JobPhase 0..3 marks finished steps,
	/// and int.MaxValue marks the whole job done.
	/// </summary>
	public abstract class RemoveResourceFromServerControllerBase<
		ResourceInfoType,
		ResourceEntryType>: ResumableJobBase
		where ResourceInfoType: class {

		/// <summary>
		/// State of a download remove resource job.
		/// </summary>
		[Serializable]
		public abstract class RemoveResourceFromServerJobStateBase: ResumableJobStateBase {
			/// <summary>
			/// Local file name.
			/// </summary>
			public string LocalFilePath = null;
			/// <summary>
			/// The state of the importer job step.
			/// </summary>
			public ResourceImporterFromZip<ResourceEntryType>.ResourceImporterFromZipState ImporterState = null;

			/// <summary>
			/// The local resource which has been created so far.
			/// </summary>
			public ResourceInfoType LocalResourceInfo = null;
			/// <summary>
			/// The remote resource that is being downloaded.
			/// </summary>
			public ResourceInfoType RemoteResourceInfo = null;
			/// <summary>
			/// The ID of the download job on the server.
			/// </summary>
			public Guid JobIdOnServer = Guid.Empty;
			/// <summary>
			/// Where the next chunk of data will be downloaded from.
			/// </summary>
			public long DownloadOffset = -1;
		}

		protected string serverUrl;
		
		/// <summary>
		/// The server job manager.
		/// </summary>
		protected IServerJobManager serverJobManager {
			// The remoting proxy is created on first use so that a resumed job, whose fields came
			// back from saved state, still gets one for the stored serverUrl.
			get {
				if (__serverJobManager == null) {
					__serverJobManager = (IServerJobManager)RemotingClientHelper.Instance.GetObject(
						typeof(IServerJobManager),
						this.serverUrl,
						"ServerJobManager");
				}
				return __serverJobManager;
			}
		}
		protected IServerJobManager __serverJobManager = null;

		protected ResourceInfoType remoteResourceInfo = null;
		protected ResourceInfoType localInfo = null;
		/// <summary>
		/// The server job.
		/// </summary>
		protected Guid jobIdOnServer = Guid.Empty;
		/// <summary>
		/// Local file.
		/// </summary>
		protected string localFilePath = null;
		/// <summary>
		/// Progress of download.
		/// </summary>
		protected long downloadOffset = 0;

		protected ResourceImporterFromZip<ResourceEntryType>.ResourceImporterFromZipState importerState = null;
		protected ResourceImporterFromZip<ResourceEntryType> importer = null;

		protected RemoveResourceFromServerControllerBase(ResourceInfoType remoteResourceInfo, string serverUrl) {
			// Both arguments are required, and a null resource or an empty URL is reported as
			// ArgumentNullException.
			if (remoteResourceInfo == null || string.IsNullOrEmpty(serverUrl))
				throw new ArgumentNullException();

			this.remoteResourceInfo = remoteResourceInfo;
			this.serverUrl = serverUrl;

			// Global progress moves in three whole steps: remote remove, download, and local
			// processing.
			this.JobInfo.HasNonGradualGlobalProgress = true;
			this.JobInfo.UnattendedJob = true;
		}
		/// <summary>
		/// Executes the job.
		/// </summary>
        public override void DoJob() {
			if (this.localInfo == null)
				throw new InvalidOperationException("The local resource should be created by now.");

			bool removeFinishedOk = false;

			this.JobInfo.MaxGlobalProgress = 3; // remote remove, download, process locally
			this.JobInfo.CurrentGlobalProgress = 0;

            try {
                try {
                    // The remove is restarted when it never began, or when a temp file from an
                    // unfinished earlier run has disappeared. In that case the download must begin again at
                    // offset 0.
                    if (this.JobPhase < 1 || (this.JobPhase < 4 && this.localFilePath != null && !File.Exists(this.localFilePath))) {
                        this.beginRemoveFromServer();

                        if (this.jobIdOnServer == Guid.Empty)
                            throw new InvalidOperationException("The remove on the server should have been started by now.");

                        this.JobPhase = 1;
                        this.downloadOffset = 0;
                        onStatusChanged();
                    }

                    if (this.JobPhase < 2) {
                        // wait

						this.JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.ResFx, "JobMessage.Phase.WaitingForServer");
						this.JobInfo.LogInfo(JobInfo.CommonTexts.InProgress);

						try {
							// The last argument to RegisterServerJob is false.
							// JobDoesNotExistException from any call in this block skips the wait
							// and is treated as a finished server job.
							ClientJobManager.Instance.RegisterServerJob(this.serverUrl, this.jobIdOnServer, false);
							ClientJobManager.Instance.SubsribeToJobChange(this.jobIdOnServer, new ClientJobManager.JobChangedDelegate(serverJobStatusChanged));
							HeavyResourceUsageStatus.Instance.ReportResourceUse(this.RemoteResourceGuid, true);
							try {
								// Polls every 500 ms. A cancel or an exception in this job stops
								// the wait, but the server job keeps running.
								while (!ClientJobManager.Instance.GetIsJobFinished(this.jobIdOnServer))
									if (this.JobInfo.IsCancelled || this.JobInfo.HadException)
										break;
									else
										System.Threading.Thread.Sleep(500);

								// A suspended job is cancelled locally but not on the server, so
								// it can be resumed later.
								if (this.JobInfo.IsCancelled && !this.JobInfo.IsSuspended)
									ClientJobManager.Instance.CancelJob(this.jobIdOnServer);
							}
							finally {
								// The server job is ended only when this job was not cancelled.
								// The heavy use flag is always cleared.
								if (!this.JobInfo.IsCancelled)
									ClientJobManager.Instance.EndJob(this.jobIdOnServer);

								HeavyResourceUsageStatus.Instance.ReportResourceUse(this.RemoteResourceGuid, false);
							}
						}
						catch (JobDoesNotExistException) {
						}

                        if (this.JobInfo.IsCancelled)
                            return;

						this.JobInfo.LogInfo(JobInfo.CommonTexts.Done);
						this.JobPhase = 2;
                        onStatusChanged();
                    }

					this.JobInfo.CurrentProgress = 0;
					// Global progress goes 0 to 1 here, even on resume when the wait was skipped.
					this.jobInfo.CurrentGlobalProgress++;
					
					if (this.JobPhase < 3) {
                        // download file before removing from server.

						this.JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.ResFx, "JobManagement.Phase.DownloadBeforeRemove");
						this.JobInfo.LogInfo(JobInfo.CommonTexts.InProgress);
                        
                        // On resume the existing temp file is reused and writing continues at
                        // downloadOffset.
                        if (this.localFilePath == null)
                            this.localFilePath = Bridarix.Utils.TempPathHelper.GetTempFileNameC();

                        using (FileStream lfs = new FileStream(this.localFilePath, FileMode.OpenOrCreate, FileAccess.Write)) {
                            using (RemotingInvocationContext ric = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long)) {

                                lfs.Seek(downloadOffset, SeekOrigin.Begin);
								// Each chunk gets three tries, with 5 s between them. The count
								// resets after every good reply, so only three failures in a row
								// abort the download.
								int maxRetries = 3;

								byte[] array; int bytesRead = 0; long length;
                                do {
									try {
										bytesRead = this.serverJobManager.GetBytes(this.jobIdOnServer, out array, out length, this.downloadOffset);
									}
									// If the server does not reply and we have still retries left, we re-try
									catch (Belikov.GenuineChannels.GenuineExceptions.ServerDidNotReply) {
										if (--maxRetries <= 0)
											// No more retries, throwing exception.
											throw;

										// There are retries left. Sleeping for a while, then re-trying.
										bytesRead = 1;
										System.Threading.Thread.Sleep(5000);
										continue;
									}


                                    if (bytesRead > 0) {
                                        lfs.Write(array, 0, bytesRead);
                                        // The total length is cast to int for the progress bar, so
                                        // progress is exact only for files under 2 GB.
                                        this.JobInfo.MaxProgress = (int)length;
                                        this.downloadOffset += bytesRead;
                                        this.JobInfo.CurrentProgress = (int)this.downloadOffset;
                                        onStatusChanged();
                                    }

									// Resetting max number of retries.
									maxRetries = 3;

                                    if (this.JobInfo.IsCancelled)
                                        return;
                                }
                                while (bytesRead > 0);

                                // Inform the server that we are ready.
                                this.serverJobManager.GetBytes(this.jobIdOnServer, out array, out length, -1);
                            }
                        }

						this.JobInfo.LogInfo(JobInfo.CommonTexts.Done);
                        this.JobPhase = 3;
                        onStatusChanged();
                    }

					this.JobInfo.CurrentProgress = 0;
					this.JobInfo.CurrentGlobalProgress++;
                }
                catch (Exception exc) {
                    // Only a server-unavailable error suspends the job. The temp file and the
                    // phase are kept, so a resume continues the download. Other errors propagate.
                    if (ResumableJobBase.IsServerUnavaliableException(exc)) {
						// The server job had been started. We fall back to a suspended state
						// so that the user could resume after some kind of fix.

                        this.JobInfo.LogInfoLocalized(ExceptionMessageSources.ManualDialogTexts, "JobManagement.JobDescription.ServerUnavailable");
						this.JobInfo.IsSuspended = true;
                        this.onStatusChanged();

                        return;
                    }
                    else {
                        throw;
                    }
                }

                if (this.JobInfo.IsCancelled)
                    return;

                // Local import runs only after phase 3. afterRemoveFinished is always called, with
                // false when the import throws or is cancelled.
                if (this.JobPhase < 4) {
                    // process the downloaded file locally

                    try {
						this.JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.ResFx, "JobManagement.Phase.LocalProcessDuringRemove");
						this.JobInfo.LogInfo(JobInfo.CommonTexts.InProgress);

                        this.createImporter();
                        importer.ResumableJobStateChanged += new ResumableJobStateChangedDelegate(importer_ResumableJobStateChanged);
                        importer.DoJob();

                        if (this.JobInfo.IsCancelled)
                            return;

						this.jobInfo.CurrentGlobalProgress++;

						this.JobInfo.LogInfo(JobInfo.CommonTexts.Done);
                        this.JobPhase = int.MaxValue;
                        onStatusChanged();
                        removeFinishedOk = true;

                        try {
                            File.Delete(this.localFilePath);
                        }
                        catch {
                        }
                    }
                    finally {
                        afterRemoveFinished(removeFinishedOk);
                    }
                }
            }
            finally {
                // The temp file survives only while suspended, because a resume needs it. Delete
                // errors are ignored.
                if (!this.JobInfo.IsSuspended && File.Exists(this.localFilePath)) {
                    try {
                        File.Delete(this.localFilePath);
                    }
                    catch { }
                }
            }
        }
		/// <summary>
		/// Handles the event when the job state is changed.
		/// </summary>
		/// <param name="jobId">The ID of the job.</param>
		/// <param name="newState">The new job state.</param>
		private void importer_ResumableJobStateChanged(Guid jobId, ResumableJobStateBase newState) {
			// Keeps the importer's latest state so it can be saved with this job's state when
			// onStatusChanged fires.
			this.importerState = (ResourceImporterFromZip<ResourceEntryType>.ResourceImporterFromZipState)newState;
			this.onStatusChanged();
		}
		/// <summary>
		/// Monitors the status of the job on the server.
		/// </summary>
		/// <param name="serverJobInfo">The job info of the job on the server.</param>
		private void serverJobStatusChanged(JobInfo serverJobInfo) {
			// Shows the server job's progress as this job's current-phase progress while waiting.
			this.JobInfo.MaxProgress = serverJobInfo.MaxProgress;
			this.JobInfo.CurrentProgress = serverJobInfo.CurrentProgress;
		}
		/// <summary>
		/// Starts the remove operation.
		/// </summary>
		/// <returns>True on success, false on error.</returns>
		public bool ExecuteRemoveResourceFromServer() {
			// The job is registered and shown only when the local resource was created. False
			// means the user interrupted.
			if (this.createLocalResource()) {
				ClientJobManager.Instance.RegisterLocalJob(this);
				JobsListForm.ShowJobsListForm();
				return true;
			}
			else {
				return false;
			}
		}
		/// <summary>
		/// Creates a resource on the local machine that will reflect the change after the remove
		/// operation is finished.
		/// </summary>
		/// <returns>True on success, false if the operation was interrupted by the user.</returns>
		protected abstract bool createLocalResource();
		/// <summary>
		/// Called when the remove operation is finished.
		/// </summary>
		/// <param name="removeFinishedOk">True if the remove operation was successful.</param>
		protected abstract void afterRemoveFinished(bool removeFinishedOk);
		/// <summary>
		/// Creates the importer that updates the local resource.
		/// </summary>
		protected abstract void createImporter();
		/// <summary>
		/// Starts the remove operation on the server.
		/// </summary>
		protected abstract void beginRemoveFromServer();
		/// <summary>
		/// Gets the GUID of the created local resource (or of the guard copy).
		/// </summary>
		protected abstract Guid LocalResourceGuid {
			get;
		}
		/// <summary>
		/// Gets the GUID of the resource that is to be removed on the server.
		/// </summary>
		protected abstract Guid RemoteResourceGuid {
			get;
		}
	}
}
