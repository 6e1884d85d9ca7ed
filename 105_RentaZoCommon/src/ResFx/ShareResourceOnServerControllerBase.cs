/*
 * Shares a local resource on a server as a resumable job in four phases: export to a temp file,
 * upload it in blocks, start the server's import, and wait for that server job to end. After each
 * phase it records JobPhase and saves state, so a resumed run skips finished phases and continues
 * the upload from uploadOffset. Subclasses supply the export, the remote resource, the server-side
 * start and the clean-up hooks.
 */
using System;
using System.IO;
using System.Threading;
using Belikov.GenuineChannels.GenuineExceptions;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.Utils;

namespace RentaZo.Common.ResFx {
	/// <summary>
	/// Handles sharing of a light resource (TM or TB) on a server.
	/// </summary>
	public abstract class ShareResourceOnServerControllerBase<TResourceInfo>: ResumableJobBase where TResourceInfo : class {

		#region members

		protected TResourceInfo localResourceInfo;
		protected string serverUrl;
		protected Guid remoteResourceGuid;
		protected Guid jobIdOnServer;
		/// <summary>
		/// Counts the bytes of the temp file already sent; the next block goes to this offset, and
		/// it is reset to 0 whenever a new export starts.
		/// </summary>
		protected long uploadOffset;
		/// <summary>
		/// Path of the temp export file; it is set to null once the upload is done, so later runs
		/// and the final clean-up skip it.
		/// </summary>
		protected string localFilePath;
		protected bool deleteAfterSuccessfullShare;

		protected IServerJobManager __serverJobManager;
		protected JobBase exporter;
		/// <summary>
		/// Id under which the uploaded bytes are sent and which the server start refers to; when
		/// left empty it becomes the job's own id.
		/// </summary>
		protected Guid uploadedFileGuid = Guid.Empty;
		#endregion

		#region constructor

		public ShareResourceOnServerControllerBase(TResourceInfo localResourceInfo, string serverUrl) {
			// A null resource info or a null or empty URL throws ArgumentNullException, which also
			// stops a saved state without them from being restored.
			if ((localResourceInfo == null) || ((serverUrl == null || serverUrl == ""))) {
				throw new ArgumentNullException();
			}
			this.localResourceInfo = localResourceInfo;
			this.serverUrl = serverUrl;

			JobInfo.HasNonGradualGlobalProgress = true;
			JobInfo.UnattendedJob = true;
		}
		#endregion

		#region helper accessors

		protected IServerJobManager serverJobManager {
			get {
				if (__serverJobManager == null) {
					// Connects lazily to the ServerJobManager object at serverUrl and caches the
					// proxy for later calls.
					__serverJobManager = (IServerJobManager)RemotingClientHelper.Instance.GetObject(
						typeof(IServerJobManager), serverUrl, "ServerJobManager");
				}
				return __serverJobManager;
			}
		}

		/// <summary>
		/// Sets exporter to a job that exports the local resource to localFilePath. A controller overrides either this or
		/// createExporter(string), which is handed that path.
		/// </summary>
		protected virtual void createExporter() {
			// DoJob calls this and then exporter.DoJob(), so an override must leave exporter set.
			createExporter(localFilePath);
		}

		protected virtual void createExporter(string exportFilePath) {
			throw new InvalidOperationException("A share controller overrides createExporter() or createExporter(string).");
		}

		protected abstract void releaseLocalResource();

		/// <summary>
		/// Starts the server's import of the uploaded file into the remote resource and sets jobIdOnServer. A controller
		/// overrides either this or beginShareOnServer(Guid), which is handed the uploaded file's id.
		/// </summary>
		protected virtual void beginShareOnServer() {
			// Uses the same fallback id as the upload, so the server start names the id the bytes
			// were sent under.
			if (uploadedFileGuid == Guid.Empty)
				uploadedFileGuid = JobInfo.JobId;
			beginShareOnServer(uploadedFileGuid);
		}

		protected virtual void beginShareOnServer(Guid uploadedFileId) {
			throw new InvalidOperationException("A share controller overrides beginShareOnServer() or beginShareOnServer(Guid).");
		}

		protected abstract void afterShareFinished(bool shareOK);
		protected abstract bool createRemoteResource();
		protected abstract Guid LocalResourceGuid { get; }

		#endregion

		#region IJob members

		/// <summary>
		/// Can run again after a suspension: each phase checks JobPhase, and CurrentGlobalProgress
		/// restarts at 0 and rises by one per phase, reaching 3 of 3 on success.
		/// </summary>
		public override void DoJob() {

			if (remoteResourceGuid == Guid.Empty) {
				throw new InvalidOperationException("The resource on the server should have been created by now.");
			}

			bool shareOk = false;

			JobInfo.MaxGlobalProgress = 3;
			JobInfo.CurrentGlobalProgress = 0;

			try {
				try {
					try {
						#region 1st phase

						// The export runs when JobPhase is below 1, or when a saved temp path no
						// longer has a file; either way a new temp file is made and the upload
						// restarts from offset 0.
						if (JobPhase < 1 || (localFilePath != null && !File.Exists(localFilePath))) {
							JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.ResFx, "JobManagement.Phase.LocalProcessingBeforeShare");
							JobInfo.LogInfo(JobInfo.CommonTexts.InProgress);

							localFilePath = Bridarix.Utils.TempPathHelper.GetTempFileNameC();
							uploadOffset = 0;
							onStatusChanged(); // save state --> export can be problematic if it's restarted

							createExporter();
							// The exporter is disposed and the local resource released even when
							// the export throws.
							try {
								exporter.DoJob();
							} finally {
								if (exporter != null) {
									exporter.Dispose();
									exporter = null;
								}
								releaseLocalResource();
							}
							if (JobInfo.IsCancelled) {
								return;
							}

							//OK
							JobInfo.LogInfo(JobInfo.CommonTexts.Done);
							JobPhase = 1;
							onStatusChanged(); // save state
						}

						#endregion
						#region 2nd (share) phase

						JobInfo.CurrentProgress = 0;
						jobInfo.CurrentGlobalProgress += 1;

						if (JobInfo.IsCancelled) {
							return;
						}

						if (JobPhase < 2) {
							JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.ResFx, "JobManagement.Phase.UploadForShare");
							JobInfo.LogInfo(JobInfo.CommonTexts.InProgress);

							#region upload
							//Upload
							if (uploadedFileGuid == Guid.Empty)
								uploadedFileGuid = this.JobInfo.JobId;

							using (FileStream file = new FileStream(localFilePath, FileMode.Open, FileAccess.Read)) {
								using (RemotingInvocationContext riContext = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long)) {
									file.Seek(uploadOffset, SeekOrigin.Begin);
									// A ServerDidNotReply is retried after 5 seconds; the third
									// failure on one block rethrows, and each sent block resets
									// the count to 3.
									int maxRetryAfterServerTimeout = 3;
									int bytesRead;
									const int BLOCK_SIZE = 512 * 100;
									byte[] buffer = new byte[BLOCK_SIZE];

									// tell max range of progress bar
									JobInfo.MaxProgress = (int)file.Length;

									while ((bytesRead = file.Read(buffer, 0, buffer.Length)) > 0) {
										bool sentBytes = false;
										while (!sentBytes) {
											try {
												serverJobManager.SendBytes(uploadedFileGuid, buffer, bytesRead, uploadOffset);
												sentBytes = true;
											} catch (ServerDidNotReply) {
												if (--maxRetryAfterServerTimeout <= 0) {
													throw;
												}
												Thread.Sleep(5000);
												continue;
											}

											// Cancellation is checked between blocks, and the
											// offset and saved state move forward only after a
											// block has been sent.
											if (JobInfo.IsCancelled) {
												return;
											}

											uploadOffset += bytesRead;
											JobInfo.CurrentProgress = (int)uploadOffset;

											onStatusChanged(); // save state

											maxRetryAfterServerTimeout = 3;
										}
									}
								}
							}
							#endregion

							//OK
							JobInfo.LogInfo(JobInfo.CommonTexts.Done);
							JobPhase = 2;
							onStatusChanged(); // save state

							try {
								File.Delete(localFilePath);
							} catch {
							}
							localFilePath = null;
						}
						#endregion
						#region 3rd phase
						JobInfo.CurrentProgress = 0;
						jobInfo.CurrentGlobalProgress += 1;

						if (JobInfo.IsCancelled) {
							return;
						}

						// True only if the server start happened in this run, which decides below
						// whether a missing server job is an error.
						bool isShareStarted = false;

						if (JobPhase < 3) {
							JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.ResFx, "JobMessage.Phase.WaitingForServer");
							JobInfo.LogInfo(JobInfo.CommonTexts.InProgress);
							beginShareOnServer();
							isShareStarted = true;
							// beginShareOnServer must set jobIdOnServer; without it phase 4 would
							// have no job to follow.
							if (jobIdOnServer == Guid.Empty) {
								throw new InvalidOperationException("The share on the server should have been started by now.");
							}

							JobPhase = 3;

							onStatusChanged(); // save state
						}
						#endregion
						#region 4th phase
						if (JobPhase < 4) {
							try {
								// Registers the server job locally and mirrors its progress
								// through serverJobStatusChanged while polling every 300 ms.
								ClientJobManager.Instance.RegisterServerJob(serverUrl, jobIdOnServer, false);
								ClientJobManager.Instance.SubsribeToJobChange(jobIdOnServer, serverJobStatusChanged);

								HeavyResourceUsageStatus.Instance.ReportResourceUse(remoteResourceGuid, true);
								try {
									while (!ClientJobManager.Instance.GetIsJobFinished(jobIdOnServer) && !JobInfo.IsCancelled && !JobInfo.HadException) {
										Thread.Sleep(300);
									}

									// A cancelled job cancels the server job only when it is not
									// suspended; EndJob below is skipped for any cancellation.
									if (JobInfo.IsCancelled && !JobInfo.IsSuspended) {
										ClientJobManager.Instance.CancelJob(jobIdOnServer);
									}
								} finally {
									if (!JobInfo.IsCancelled) {
										ClientJobManager.Instance.EndJob(jobIdOnServer);
									}
									HeavyResourceUsageStatus.Instance.ReportResourceUse(remoteResourceGuid, false);
								}
							}
							catch (JobDoesNotExistException) {
								// When the server job was started in an earlier run, a missing job
								// is swallowed and the share goes on to complete.
								if (isShareStarted) {
									// if we're here because the result of the share was signalled back by
									// the server and was consumed, then everything is okay. We know it happened because the share was 
									// started with an earlier call.
									// However, if here it was not that case, then this is an abnormal ending and the exception should be thrown.
									throw;
								}
							}
						}
						#endregion

						if (JobInfo.IsCancelled) {
							return;
						}

						// Int32.MaxValue makes every phase check false, so any later run goes
						// straight to completion.
						JobPhase = Int32.MaxValue;

						JobInfo.LogInfo(JobInfo.CommonTexts.Done);
						jobInfo.CurrentGlobalProgress += 1;
						onStatusChanged();

						shareOk = true;
					} catch (Exception e) {
						// An unreachable server suspends the job instead of failing it; the
						// finally blocks still report a failed share and keep the temp file for a
						// resume.
						if (JobBase.IsServerUnavaliableException(e)) {
							JobInfo.LogInfoLocalized(ExceptionMessageSources.ManualDialogTexts, "JobManagement.JobDescription.ServerUnavailable");
							JobInfo.IsSuspended = true;
							onStatusChanged();
							return;
						} else {
							throw;
						}
					}
				} finally {
					// Receives false on cancellation, suspension and errors, and true only after
					// completion.
					afterShareFinished(shareOk);
				}
			} finally {
				// A suspended job keeps its temp file so a resume can upload it; otherwise the
				// file is removed and errors are ignored.
				if (!JobInfo.IsSuspended && File.Exists(localFilePath)) {
					try {
						File.Delete(localFilePath);
					} catch {
					}
				}
			}
		}

		private void serverJobStatusChanged(JobInfo serverJobInfo) {
			JobInfo.MaxProgress = serverJobInfo.MaxProgress;
			JobInfo.CurrentProgress = serverJobInfo.CurrentProgress;
		}

		public bool ExecuteShareOnServer() {
			// Returns false and registers nothing when the remote resource isn't created;
			// otherwise it registers this job locally and opens the job list on it.
			if (createRemoteResource()) {
				ClientJobManager.Instance.RegisterLocalJob(this);
				JobsListForm.ShowJobsListForm(jobInfo.JobId);
				return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// The share's state, from which a suspended share resumes. Controllers that keep more state override this with
		/// their own state class; the others are rebuilt from their (local resource info, server URL) constructor.
		/// </summary>
		protected override ResumableJobStateBase createJobState() {
			// The assembly-qualified type name lets the state rebuild the concrete subclass; the
			// other fields are the ones DoJob needs to resume.
			return new ShareResourceOnServerJobState {
				ControllerTypeName = GetType().AssemblyQualifiedName,
				LocalResourceInfo = localResourceInfo,
				ServerURL = serverUrl,
				DeleteAfterSuccessfullShare = deleteAfterSuccessfullShare,
				JobIdOnServer = jobIdOnServer,
				LocalFilePath = localFilePath,
				RemoteResourceGuid = remoteResourceGuid,
				UploadOffset = uploadOffset,
				UploadedFileGuid = uploadedFileGuid,
			};
		}

		#region RemoveResourceFromServerJobStateBase
		[Serializable]
		public abstract class RemoveResourceFromServerJobStateBase : ResumableJobStateBase {
			public TResourceInfo LocalResourceInfo = default(TResourceInfo);
			public string LocalFilePath;
			public bool DeleteAfterSuccessfullShare;
			public string ServerURL;
			public Guid RemoteResourceGuid = Guid.Empty;
			public Guid JobIdOnServer = Guid.Empty;
			public long UploadOffset = -1;
			public Guid UploadedFileGuid = Guid.Empty;

			protected RemoveResourceFromServerJobStateBase() {
			}
		}

		/// <summary>The state createJobState makes: the controller's type besides the base's fields.</summary>
		[Serializable]
		public class ShareResourceOnServerJobState : RemoveResourceFromServerJobStateBase {
			public string ControllerTypeName;

			protected override IResumableJob createJobPrototypeWithThisState() {
				ShareResourceOnServerControllerBase<TResourceInfo> controller = (ShareResourceOnServerControllerBase<TResourceInfo>)
					System.Activator.CreateInstance(Type.GetType(ControllerTypeName, true), LocalResourceInfo, ServerURL);
				controller.deleteAfterSuccessfullShare = DeleteAfterSuccessfullShare;
				controller.jobIdOnServer = JobIdOnServer;
				controller.localFilePath = LocalFilePath;
				controller.remoteResourceGuid = RemoteResourceGuid;
				controller.uploadOffset = UploadOffset;
				controller.uploadedFileGuid = UploadedFileGuid;
				return controller;
			}
		}
		#endregion
	}
}
