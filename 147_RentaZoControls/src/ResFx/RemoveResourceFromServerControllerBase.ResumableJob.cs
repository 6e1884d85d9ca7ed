/*
 * Drives a resumable client job that takes a resource off a server and rebuilds it locally in
 * three stages. First it starts the removal job on the server and waits for it, then it downloads
 * the resource bytes into a temporary file, and last it runs a subclass-made importer over that
 * file. JobPhase records the last finished stage and downloadOffset the bytes already written, so
 * a resumed run skips work already done. Subclasses supply the server call, the importer, the
 * local resource and the final callback through the abstract members. DoJob refuses to start until
 * localInfo is set, and ExecuteRemoveResourceFromServer registers the job only when
 * createLocalResource succeeds.
 */
using System;
using System.Text;
using RentaZo.Common.Job;
using RentaZo.Common;
using System.IO;
using System.Windows.Forms;
using RentaZo.Controls.Job;
using RentaZo.Controls.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.Remoting;
using Bridarix.Utils;
using RentaZo.Common.Application;

namespace RentaZo.Controls.ResFx {
    public abstract class RemoveResourceFromServerControllerBase<TResourceInfo> : ResumableJobBaseOld
        where TResourceInfo : class
    {
        protected TResourceInfo remoteResourceInfo = null;
        protected TResourceInfo localInfo = null;
        protected string serverUrl;
        /// <summary>
        /// Stays Guid.Empty until beginRemoveFromServer starts the server job; DoJob checks it
        /// right after that call.
        /// </summary>
        protected Guid jobIdOnServer = Guid.Empty;
        protected string localFilePath;
        /// <summary>
        /// Count of bytes already written to localFilePath. The download seeks to this position and
        /// asks the server for data from this offset.
        /// </summary>
        protected long downloadOffset;
        protected ResumableJobStateBaseOld importerState;
        protected bool keepRemoteCopy;
        protected ResumableJobBaseOld importer;
        /// <summary>
        /// Called once stage 3 has run, with whether the import succeeded, also when the importer
        /// threw or the job was cancelled.
        /// </summary>
        protected abstract void afterRemoveFinished(bool removeFinishedOk, bool keepRemoteCopy);
        protected abstract void createImporter();
        protected abstract void beginRemoveFromServer();
        protected abstract bool createLocalResource();
        protected abstract Guid LocalResourceGuid { get; }
        protected abstract Guid RemoteResourceGuid { get; }

        protected IServerJobManager __serverJobManager;

        /// <summary>
        /// Created on first use from serverUrl and reused for every GetBytes call of the job.
        /// </summary>
        protected IServerJobManager serverJobManager
        {
            get
            {
                if (__serverJobManager == null)
                {
                    __serverJobManager = ServerJobManagerFactory.GetServerJobManager(this.serverUrl, RemotingGuiBehavior.DisplayErrorsDirectly);
                }

                return __serverJobManager;
            }
        }
        /// <summary>
        /// Rejects a null resource or a null or empty server URL with ArgumentNullException.
        /// </summary>
        protected RemoveResourceFromServerControllerBase(TResourceInfo remoteResourceInfo, string serverUrl) {
            if (remoteResourceInfo == null || string.IsNullOrEmpty(serverUrl)) {
                throw new ArgumentNullException();
            }

            this.remoteResourceInfo = remoteResourceInfo;
            this.serverUrl = serverUrl;
            this.JobInfo.HasNonGradualGlobalProgress = true;
            this.JobInfo.UnattendedJob = true;
        }

        public override void DoJob() {
            if (localInfo == null) {
                throw new InvalidOperationException("The local resource should be created by now.");
            }
            bool uploadOk = false;
            // Three global steps: one as the download stage begins, one after the download and one
            // after the local import.
            JobInfo.MaxGlobalProgress = 3;
            JobInfo.CurrentGlobalProgress = 0;
            try {
                try {
                    // Stage 1 -- Remove from server
                    if (this.JobPhase < 1 || this.JobPhase < 4 && this.localFilePath != null && !File.Exists( this.localFilePath)) {
                        beginRemoveFromServer();
                        if (jobIdOnServer == Guid.Empty) {
                            throw new InvalidOperationException("The remove on the server should have been started by now.");
                        }
                        // The offset goes back to 0 so the new download writes from the start of
                        // the file.
                        this.JobPhase = 1;
                        this.downloadOffset = 0;
                        onStatusChanged();
                    }
                    if (this.JobPhase < 2) {
                        this.JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Common,
                            "JobMessage.Phase.WaitingForServer");
                        this.JobInfo.LogInfo(CommonProgressTexts.Processing);
                        try {
                            // Registering and subscribing make serverJobStatusChanged copy the
                            // server's progress into this job while it waits.
                            ClientJobManager.Instance.RegisterServerJob(this.serverUrl, this.jobIdOnServer, false);
                            ClientJobManager.Instance.SubsribeToJobChange(this.jobIdOnServer, this.serverJobStatusChanged);
                            HeavyResourceUsageStatus.Instance.ReportResourceUse(this.RemoteResourceGuid, true);
                            try {
                                // Polls every 500 ms until the server job finishes, the local job
                                // is cancelled or an exception has been recorded.
                                while (!ClientJobManager.Instance.GetIsJobFinished(jobIdOnServer) && !this.JobInfo.IsCancelled && !this.JobInfo.HadException) {
                                    System.Threading.Thread.Sleep(500);
                                }
                                // A plain cancel also cancels the server job; a suspended job
                                // leaves the server job alone.
                                if (this.JobInfo.IsCancelled && !this.JobInfo.IsSuspended) {
                                    ClientJobManager.Instance.CancelJob(this.jobIdOnServer);
                                }
                            } finally {
                                // EndJob is skipped after a cancel, but the resource-in-use report
                                // is always cleared.
                                if (!this.JobInfo.IsCancelled) {
                                    ClientJobManager.Instance.EndJob(this.jobIdOnServer);
                                }
                                HeavyResourceUsageStatus.Instance.ReportResourceUse(this.RemoteResourceGuid, false);
                            }
                        } catch (JobDoesNotExistException) {
                            // We are here if ClientJobManager.EndJob wants to clean the jon up but it had meanwhile disappeared
                        }
                        // Returning here leaves JobPhase at 1, so the next run waits for the
                        // server job again.
                        if (this.JobInfo.IsCancelled) {
                            return;
                        }
                        this.JobInfo.LogInfo(CommonProgressTexts.Ok);
                        this.JobPhase = 2;
                        onStatusChanged();
                    }

                    // Stage 2 -- Downloading the resource
                    this.JobInfo.CurrentProgress = 0;
                    this.jobInfo.CurrentGlobalProgress += 1;
                    if (this.JobPhase < 3) {
                        this.JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Common,
                            "JobManagement.Phase.DownloadBeforeRemove");
                        this.JobInfo.LogInfo(CommonProgressTexts.Processing);
                        if (this.localFilePath == null) {
                            this.localFilePath = TempPathHelper.GetTempFileNameC();
                        }
                        // OpenOrCreate plus the seek below keeps bytes from an earlier interrupted
                        // run and writes after them.
                        using (var dest = new FileStream(this.localFilePath, FileMode.OpenOrCreate, FileAccess.Write)) {
                            // we do not get progress reports without this
                            using (RemotingInvocationContext ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Normal)) {
                                dest.Seek(this.downloadOffset, SeekOrigin.Begin);
                                byte[] bytes;
                                long totalSize;
                                int numBytes = 0;
                                // Each request may time out at most three times in a row. The
                                // first timeout sets the counter to 2 and the second to 1, each
                                // followed by a 5 second pause, and the third reaches 0 and
                                // rethrows.
                                int serverTimeoutRetry = 3;
                                do {
                                    try {
                                        numBytes = this.serverJobManager.GetBytes(this.jobIdOnServer, out bytes, out totalSize, this.downloadOffset);
                                    }
                                    catch (Exception ex)
                                    {
                                        if (ExceptionHandlerHelper.IsServerTimeoutError(ex))
                                        {
                                            if (--serverTimeoutRetry <= 0)
                                                throw;
                                            // A non-zero count keeps the loop condition true, so
                                            // continue asks again instead of ending the download.
                                            numBytes = 1;
                                            System.Threading.Thread.Sleep(5000);
                                            continue;
                                        }
                                        throw;
                                    }
                                    // A zero count from GetBytes ends the loop. Each chunk
                                    // advances downloadOffset and the progress, and a resumed
                                    // download continues from that offset.
                                    if (numBytes > 0) {
                                        dest.Write(bytes, 0, numBytes);
                                        this.JobInfo.MaxProgress = (int)totalSize;
                                        this.downloadOffset += numBytes;
                                        this.JobInfo.CurrentProgress = (int)this.downloadOffset;
                                        onStatusChanged();
                                    }
                                    // The retry budget counts per request, since any successful
                                    // call restores it to 3.
                                    serverTimeoutRetry = 3;
                                    // Cancelling mid-download keeps JobPhase below 3 and keeps the
                                    // offset reached so far.
                                    if (this.JobInfo.IsCancelled) {
                                        return;
                                    }
                                } while (numBytes > 0);
                                // we tell the server that we're finished
                                this.serverJobManager.GetBytes(this.jobIdOnServer, out bytes, out totalSize, -1);
                            }
                        }
                        this.JobInfo.LogInfo(CommonProgressTexts.Ok);
                        this.JobPhase = 3;
                        onStatusChanged();
                    }
                    this.JobInfo.CurrentProgress = 0;
                    this.JobInfo.CurrentGlobalProgress += 1;
                }
                catch (Exception ex)
                {
                    // A server-unavailable error suspends the job instead of failing it; because
                    // IsSuspended is set, the outer finally keeps the temporary file.
                    if (RentaZo.Controls.Application.
                        ExceptionHandler.IsServerUnavaliableException(ex))
                    {
                        JobInfo.LogInfoLocalized(ExceptionMessageSources.UI,
                            "JobManagement.JobDescription.ServerUnavailable");
                        this.JobInfo.IsSuspended = true;
                        onStatusChanged();
                        return;
                    }
                    throw;
                }
                if (this.JobInfo.IsCancelled) {
                    return;
                }

                // Stage 3 -- Removing it locally
                if (this.JobPhase < 4) {
                    try {
                        this.JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Common,
                            "JobManagement.Phase.LocalProcessDuringRemove");
                        this.JobInfo.LogInfo(CommonProgressTexts.Processing);
                        // createImporter has to assign the importer field. Its state changes are
                        // copied into importerState and reported through onStatusChanged.
                        this.createImporter();
                        this.importer.ResumableJobStateChanged += new ResumableJobStateChangedDelegateOld(importer_ResumableJobStateChanged);
                        ((JobBase)this.importer).DoJob();
                        if (this.JobInfo.IsCancelled) {
                            return;
                        }
                        this.jobInfo.CurrentGlobalProgress += 1;
                        this.JobInfo.LogInfo(CommonProgressTexts.Ok);
                        // Int32.MaxValue is past every phase check, so a later run skips all three
                        // stages.
                        this.JobPhase = Int32.MaxValue;
                        onStatusChanged();
                        uploadOk = true;
                        // A failed delete is ignored here; the outer finally tries again.
                        try {
                            File.Delete(this.localFilePath);
                        } catch { }
                    } finally {
                        // Runs whether the import succeeded, threw or was cancelled; uploadOk is
                        // true only after the importer finished without a cancel.
                        this.afterRemoveFinished(uploadOk, keepRemoteCopy);
                    }
                }
            }
            finally
            {
                // Unless the job is suspended, the temporary file is removed on every exit,
                // including a cancel or an error; a later run that finds it missing starts over at
                // stage 1.
                if (!this.JobInfo.IsSuspended
                    && File.Exists(this.localFilePath))
                {
                    try
                    {
                        File.Delete(this.localFilePath);
                    }
                    catch (Exception) 
                    {
                    }
                }
            }
        }
        void importer_ResumableJobStateChanged(Guid jobId, ResumableJobStateBaseOld newState) {
            this.importerState = newState;
            onStatusChanged();
        }
        /// <summary>
        /// Copies the server job's progress into this job while stage 1 waits.
        /// </summary>
        private void serverJobStatusChanged(JobInfo serverJobInfo) {
            this.JobInfo.MaxProgress = serverJobInfo.MaxProgress;
            this.JobInfo.CurrentProgress = serverJobInfo.CurrentProgress;
        }

        /// <summary>
        /// Registers the job and opens the jobs list only when createLocalResource reports success;
        /// otherwise nothing is scheduled and false is returned.
        /// </summary>
        public virtual bool ExecuteRemoveResourceFromServer() {
            if (this.createLocalResource()) {
                ClientJobManager.Instance.RegisterLocalJob(this);
                JobsListForm.ShowJobsListForm(this.JobInfo.JobId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Serializable counterparts of the controller's progress fields, apart from serverUrl and
        /// importer.
        /// </summary>
        [Serializable]
        public abstract class RemoveResourceFromServerJobStateBase : ResumableJobStateBaseOld {
            // Internal progress state
            public TResourceInfo LocalResourceInfo = null;
            public TResourceInfo RemoteResourceInfo = null;
            public Guid JobIdOnServer = Guid.Empty;
            public string LocalFilePath;
            /// <summary>
            /// Starts at -1, unlike the controller's downloadOffset, which starts at 0.
            /// </summary>
            public long DownloadOffset = -1;
            public ResumableJobStateBaseOld ImporterState;
            public bool KeepRemoteCopy;
        }
    }
}
