/*
 * Runs a resumable, unattended job that shares a local resource on a server in three stages:
 * export it to a temporary zip file, upload that file in chunks, then start and watch an import
 * job on the server. JobPhase records the last completed stage, and the upload offset and
 * temporary path are kept in fields, so a resumed run skips finished stages and continues the
 * upload from where it stopped. Subclasses provide the exporter, the server-side calls and the
 * release of the local resource. ExecuteShareOnServer creates the remote resource first and then
 * hands the job to the client job manager, which later calls DoJob.
 */
using System;
using System.IO;

using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.Utils;

namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// The nested state class holds serializable fields whose names match this class's working
    /// fields, so that resumable progress can be stored.
    /// </summary>
    public abstract class ShareResourceOnServerControllerBase<ResourceInfoType, ResourceEntryType> : ResumableJobBase
        where ResourceInfoType : class
    {
        protected ResourceInfoType localResourceInfo;
        protected string serverUrl;
        protected Guid remoteResourceGuid;
        protected Guid jobIdOnServer;
        protected long uploadOffset;
        protected string localFilePath;
        protected bool deleteAfterSuccessfullShare;

        /// <summary>
        /// Backing field for serverJobManager; it stays null until the first upload needs the
        /// remote manager.
        /// </summary>
        protected RentaZo.Common.Job.IServerJobManager __serverJobManager;
        protected RentaZo.Common.Job.IServerJobManager serverJobManager
        {
            get
            {
                if(__serverJobManager == null)
                {
                    // The remote proxy is fetched lazily from serverUrl, so no connection is made
                    // before the upload stage.
                    __serverJobManager = (IServerJobManager) RemotingClientHelper.Instance.GetObject(typeof(IServerJobManager), serverUrl, "ServerJobManager");
                }
                return __serverJobManager;
            }
        }

        protected ResourceExporterToZip<ResourceEntryType> exporter;

        /// <summary>
        /// Id under which the uploaded file is known on the server; if it is still empty when the
        /// upload starts, the job's own id is used.
        /// </summary>
        protected Guid uploadedFileGuid = Guid.Empty;

        public ShareResourceOnServerControllerBase(
            ResourceInfoType localResourceInfo,
            string serverUrl)
        {
            if(localResourceInfo == null ||
                string.IsNullOrEmpty(serverUrl))
            {
                // Thrown for an empty server URL as well as for a null argument.
                throw new ArgumentNullException();
            }

            this.localResourceInfo = localResourceInfo;
            this.serverUrl = serverUrl;
            // The overall progress is counted in whole steps: export, upload and server import,
            // giving a maximum of 3.
            this.JobInfo.HasNonGradualGlobalProgress = true;
            this.JobInfo.UnattendedJob = true;
        }

        protected abstract void createExporter();
        protected abstract void releaseLocalResource();

        /// <summary>
        /// The stages run in order, and each runs only while JobPhase is below its number: 1 after
        /// export, 2 after upload, 3 after the server job has started, and int.MaxValue when
        /// everything is done. The job stops early on cancellation. If the server is unavailable,
        /// the job is suspended instead of failing. DoJob requires remoteResourceGuid to be set
        /// before it runs.
        /// </summary>
        public override void DoJob()
        {
            if(this.remoteResourceGuid == Guid.Empty)
            {
                throw new InvalidOperationException("The resource on the server should have been created by now.");
            }

            bool shareSucceeded = false;

            JobInfo.MaxGlobalProgress = 3;
            JobInfo.CurrentGlobalProgress = 0;

            try
            {
                try
                {
                    #region Local phase
                    // The && binds tighter than ||, so the export runs again either when it never
                    // finished or when a path was recorded but the temporary file is gone. A fresh
                    // export restarts the upload at offset 0.
                    if(this.JobPhase < 1 ||
                        this.localFilePath != null &&
                        !File.Exists(this.localFilePath)) // The temporary result is missing
                    {
                        JobInfo.StatusNewPhaseLocalized(
                            ExceptionMessageSources.ResFx,
                            "JobManagement.Phase.LocalProcessingBeforeShare");
                        JobInfo.LogInfo(JobInfo.CommonTexts.InProgress);

                        this.localFilePath = Bridarix.Utils.TempPathHelper.GetTempFileNameC();
                        this.uploadOffset = 0;

                        // The new path and zero offset are reported before the export, so saved
                        // state never points at an old file with a stale offset.
                        this.onStatusChanged();

                        try
                        {
                            createExporter();
                            this.exporter.DoJob();
                        }
                        finally
                        {
                            // The exporter is disposed and the local resource is released even if
                            // the export throws, so neither stays held when the job is suspended
                            // or fails.
                            if(this.exporter != null)
                            {
                                this.exporter.Dispose();
                                this.exporter = null;
                            }
                            this.releaseLocalResource();
                        }

                        if(this.JobInfo.IsCancelled)
                        {
                            return;
                        }

                        JobInfo.LogInfo(JobInfo.CommonTexts.Done);

                        this.JobPhase = 1;
                        this.onStatusChanged();
                    }

                    this.JobInfo.CurrentProgress = 0;
                    this.jobInfo.CurrentGlobalProgress++;

                    #endregion

                    if(this.JobInfo.IsCancelled)
                    {
                        return;
                    }

                    #region Upload phase

                    if(this.JobPhase < 2)
                    {
                        JobInfo.StatusNewPhaseLocalized(
                            ExceptionMessageSources.ResFx,
                            "JobManagement.Phase.UploadForShare");
                        JobInfo.LogInfo(JobInfo.CommonTexts.InProgress);

                        if(this.uploadedFileGuid == Guid.Empty)
                        {
                            this.uploadedFileGuid = this.JobInfo.JobId;
                        }

                        using(FileStream uploaderFileStream = new FileStream(this.localFilePath, FileMode.Open, FileAccess.Read))
                        {
                            using(RemotingInvocationContext invocationContext = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
                            {
                                // Seeking to the saved offset lets a resumed upload skip the bytes
                                // that the server already has.
                                uploaderFileStream.Seek(this.uploadOffset, SeekOrigin.Begin);

                                // At most 3 attempts per chunk: each ServerDidNotReply lowers the
                                // count and waits 5 seconds, and the third failure rethrows. The
                                // count resets after each chunk succeeds.
                                int maxTries = 3;

                                int hadRead;
                                const int chunkLength = 50 * 1024;
                                byte[] chunk = new byte[chunkLength];

                                JobInfo.MaxProgress = (int) uploaderFileStream.Length;

                                while((hadRead = uploaderFileStream.Read(chunk, 0, chunk.Length)) > 0) // Send file by chunks
                                {
                                    // Loops only to retry the same chunk; the send either succeeds
                                    // and breaks, or fails and continues, and any other exception
                                    // leaves the whole method.
                                    for(; ; )
                                    {
                                        bool succeeded = false;

                                        try
                                        {
                                            // hadRead is passed with the buffer because the last
                                            // chunk can be shorter than 50 KB. The offset tells
                                            // the server where these bytes go.
                                            this.serverJobManager.SendBytes(this.uploadedFileGuid, chunk, hadRead, this.uploadOffset);
                                            succeeded = true;
                                        }
                                        catch(Belikov.GenuineChannels.GenuineExceptions.ServerDidNotReply)
                                        {
                                            if(--maxTries <= 0)
                                            {
                                                throw;
                                            }
                                            System.Threading.Thread.Sleep(5000);
                                            continue;
                                        }

                                        if(this.JobInfo.IsCancelled)
                                        {
                                            // Returning here leaves uploadOffset before the chunk
                                            // just sent, so a resumed run sends it again at the
                                            // same offset.
                                            return;
                                        }

                                        this.uploadOffset += hadRead;
                                        // Progress is measured in bytes. For example, after two
                                        // full chunks CurrentProgress is 102400 of the file
                                        // length.
                                        JobInfo.CurrentProgress = (int) this.uploadOffset;
                                        this.onStatusChanged();

                                        maxTries = 3;

                                        if(succeeded)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        JobInfo.LogInfo(JobInfo.CommonTexts.Done);

                        this.JobPhase = 2;
                        this.onStatusChanged();

                        // The temporary zip file is no longer needed once the whole file is
                        // uploaded; a failed delete is ignored, and clearing the path stops the
                        // export stage from rerunning on resume.
                        try
                        {
                            File.Delete(this.localFilePath);
                        }
                        catch { }
                        this.localFilePath = null;
                    }
                    #endregion

                    this.JobInfo.CurrentProgress = 0;
                    this.jobInfo.CurrentGlobalProgress++;

                    if(this.JobInfo.IsCancelled)
                    {
                        return;
                    }

                    // True only if this run started the server job; this decides whether a missing
                    // server job below is an error.
                    bool serverWatchStarted = false;

                    #region Start import on server
                    if(this.JobPhase < 3)
                    {
                        JobInfo.StatusNewPhaseLocalized(
                            ExceptionMessageSources.ResFx,
                            "JobMessage.Phase.WaitingForServer");
                        JobInfo.LogInfo(JobInfo.CommonTexts.InProgress);

                        // The subclass must set jobIdOnServer here; the next check fails the job
                        // otherwise.
                        this.beginShareOnServer();
                        serverWatchStarted = true;

                        if(this.jobIdOnServer == Guid.Empty)
                        {
                            throw new InvalidOperationException("The share on the server should have been started by now.");
                        }

                        this.JobPhase = 3;
                        this.onStatusChanged();
                    }
                    #endregion

                    #region Watch server import progress
                    if(this.JobPhase < 4)
                    {
                        try
                        {
                            // The server job is registered with the client job manager, and its
                            // progress events are mirrored into this job's progress bar.
                            ClientJobManager.Instance.RegisterServerJob(this.serverUrl, this.jobIdOnServer, false);
                            ClientJobManager.Instance.SubsribeToJobChange(this.jobIdOnServer,
                                new ClientJobManager.JobChangedDelegate(serverJobStatusChanged));

                            // The remote resource is marked as heavily used while the import is
                            // watched, and the finally block below clears the mark.
                            HeavyResourceUsageStatus.Instance.ReportResourceUse(this.remoteResourceGuid, true);
                            try
                            {
                                // Polls every 300 ms until the server job finishes, this job is
                                // cancelled, or it records an exception.
                                while(!ClientJobManager.Instance.GetIsJobFinished(this.jobIdOnServer) &&
                                    !this.JobInfo.IsCancelled && !this.JobInfo.HadException)
                                {
                                    System.Threading.Thread.Sleep(300);
                                }

                                // A suspended job also counts as cancelled, but it leaves the
                                // server job running so that a resumed run can watch it again.
                                if(this.JobInfo.IsCancelled && !this.JobInfo.IsSuspended)
                                {
                                    ClientJobManager.Instance.CancelJob(this.jobIdOnServer);
                                }
                            }
                            finally
                            {
                                // EndJob runs only when the job was not cancelled, whether the
                                // wait ended normally or by an exception.
                                if(!this.JobInfo.IsCancelled)
                                {
                                    ClientJobManager.Instance.EndJob(this.jobIdOnServer);
                                }

                                HeavyResourceUsageStatus.Instance.ReportResourceUse(this.remoteResourceGuid, false);
                            }
                        }
                        catch(JobDoesNotExistException)
                        {
                            // If the job resumed at phase 3, the server job may already be gone;
                            // that case is ignored and the share is treated as complete. A missing
                            // job that this run just started is rethrown.
                            if(serverWatchStarted)
                            {
                                throw;
                            }
                        }
                    }
                    #endregion

                    if(this.JobInfo.IsCancelled)
                    {
                        return;
                    }

                    this.JobPhase = int.MaxValue;
                    JobInfo.LogInfo(JobInfo.CommonTexts.Done);
                    this.jobInfo.CurrentGlobalProgress++;

                    this.onStatusChanged();

                    shareSucceeded = true;
                }
                catch(Exception exc)
                {
                    // An unavailable server suspends the job rather than failing it, so the saved
                    // phase and offset let it resume later. Any other exception propagates.
                    if(IsServerUnavaliableException(exc))
                    {
                        JobInfo.LogInfoLocalized(ExceptionMessageSources.ManualDialogTexts, "JobManagement.JobDescription.ServerUnavailable");
                        JobInfo.IsSuspended = true;
                        this.onStatusChanged();
                        return;
                    }
                    else
                    {
                        throw;
                    }
                }
                finally
                {
                    // Runs on every exit, including cancellation and suspension; the argument is
                    // true only when all stages completed.
                    this.afterShareFinished(shareSucceeded);
                }
            }
            finally
            {
                // Clean up in case of failure
                if(!JobInfo.IsSuspended && File.Exists(this.localFilePath))
                {
                    // The temporary file is deleted on failure or cancellation, but kept while
                    // suspended so the upload can resume from it. File.Exists returns false for a
                    // null path, so nothing happens once the path has been cleared.
                    try
                    {
                        File.Delete(this.localFilePath);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Copies only the server job's step progress; the overall progress stays under this job's
        /// control.
        /// </summary>
        private void serverJobStatusChanged(JobInfo serverJobInfo)
        {
            JobInfo.MaxProgress = serverJobInfo.MaxProgress;
            JobInfo.CurrentProgress = serverJobInfo.CurrentProgress;
        }

        protected abstract void beginShareOnServer();

        protected abstract
            void afterShareFinished(bool shareOK);

        protected abstract bool createRemoteResource();

        protected abstract Guid LocalResourceGuid
        {
            get;
        }

        /// <summary>
        /// Returns false without registering the job when the remote resource could not be created.
        /// Otherwise the job is queued with the client job manager and the jobs list window is
        /// shown.
        /// </summary>
        public bool ExecuteShareOnServer()
        {
            if(this.createRemoteResource())
            {
                ClientJobManager.Instance.RegisterLocalJob(this);
                JobsListForm.ShowJobsListForm();

                return true;
            }
            else
            {
                return false;
            }
        }

        [Serializable]
        public abstract class RemoveResourceFromServerJobStateBase : ResumableJobStateBase
        {
            public string LocalFilePath;
            public bool DeleteAfterSuccessfullShare;
            public ResourceInfoType LocalResourceInfo = default(ResourceInfoType);
            public string ServerURL;
            public Guid RemoteResourceGuid = Guid.Empty;
            public Guid JobIdOnServer = Guid.Empty;
            /// <summary>
            /// Defaults to -1 rather than 0, unlike the controller's own offset field.
            /// </summary>
            public long UploadOffset = -1;
            public Guid UploadedFileGuid = Guid.Empty;

            protected RemoveResourceFromServerJobStateBase()
            {
            }
        }
    }
}
