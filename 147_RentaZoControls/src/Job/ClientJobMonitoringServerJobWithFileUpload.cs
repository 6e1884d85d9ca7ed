/*
 * Uploads a local file to the server before the base class starts and monitors the server job,
 * optionally zipping it into a temporary file first. Global progress has two steps: 0 during the
 * upload and 1 once it is done, while the local progress runs from 0 to 100 during the upload and
 * is reset for the server phase. The upload is keyed by FileUploadId, which is set before
 * startServerJob runs.
 */
using System;
using System.Linq;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using System.IO;
using RentaZo.Utils.Zip;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils.Utils;
using Bridarix.Utils;
using System.Windows.Forms;
using Bridarix.Utils.Delegates;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Superclass for client jobs that start a server job, then upload a file to it, then monitoring its execution.
	/// The invoking client job becomes "proxy" of the server job: progress info is shown,
	/// result passed.
	/// At the end, the server job is removed from the server, because this is the default setting.
	/// If a custom behavior is needed, override <see cref="JobBaseWithExecutionContext{TGuiContext}.DoJob"/> and
	/// call <see cref="ClientJobExecuter.RegisterServerJobAndWaitForFinish(IGuiContextProgressForm, string, Guid, bool, bool, bool)"/>
	/// with different parameters.
    /// </summary>
    public abstract class ClientJobMonitoringServerJobWithFileUpload<TGuiContext> : ClientJobMonitoringServerJob<TGuiContext> where TGuiContext : IGuiContext
    {
        protected string FilePath;
        protected bool ZipFile;
        /// <summary>
        /// Set during preparation: the plain file name, or the file name plus ".zip" when zipping,
        /// e.g. "data.csv" becomes "data.csv.zip".
        /// </summary>
        protected string UploadedFileName;

        /// <summary>
        /// Set to the client job's own ID before the upload; SendBytes delivers every chunk under
        /// this key.
        /// </summary>
        protected Guid FileUploadId = Guid.Empty;
        
        /// <summary>
        /// The base class receives updateGlobalProgress false, so the monitoring call does not
        /// update global progress, while this class sets it itself.
        /// </summary>
        public ClientJobMonitoringServerJobWithFileUpload(string serverUrl, string filePath, bool zipFile) : base(serverUrl, updateGlobalProgress: false) {
            FilePath = filePath;
            ZipFile = zipFile;
        }

        #region ClientJob overrides
        
        protected override void prepareBeforeStartingServerJob() {
            // Two non-gradual global steps: the upload, then the server job.
            this.jobInfo.MaxGlobalProgress = 2;
            this.jobInfo.CurrentGlobalProgress = 0;
            this.jobInfo.HasNonGradualGlobalProgress = true;
            this.FileUploadId = this.JobInfo.JobId;
            
            var serverJobManager = ServerJobManagerFactory.GetServerJobManager(this.serverUrl, RemotingGuiBehavior.None);

            string uploadPath = null;
            try {
                if (this.ZipFile) {
                    this.UploadedFileName = String.Format("{0}.zip", Path.GetFileName(this.FilePath));
                    // The zip goes to the temp folder and is deleted in the finally block.
                    uploadPath = Path.Combine(TempPathHelper.GetTempPathC(), this.UploadedFileName);
                    using (FileStream fsOut = new FileStream(uploadPath, FileMode.Create, FileAccess.Write, FileShare.None)) {
                        using (ZipOutputStream strmZipOutputStream = new ZipOutputStream(fsOut)) {
                            // A single entry, named like the original file.
                            strmZipOutputStream.PutNextEntry(new ZipEntry(Path.GetFileName(this.FilePath)));
                            ZipIOHelper.ZipFile(strmZipOutputStream, this.FilePath);
                        }
                    }
                } else {
                    uploadPath = this.FilePath;
                    this.UploadedFileName = Path.GetFileName(this.FilePath);
                }

                using (var stream = new FileStream(uploadPath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                    this.jobInfo.MaxProgress = 100;
                    this.jobInfo.CurrentProgress = 0;

                    UploaderDownloader.Upload(
                        delegate (byte[] buffer, int numBytes, long offset) {
                            stream.Seek(offset, SeekOrigin.Begin);
                            int numRead = stream.Read(buffer, 0, numBytes);

                            serverJobManager.SendBytes(this.FileUploadId, buffer, numRead, offset);

                            this.jobInfo.CurrentProgress += (int)((double)(numRead * 100) / (double)stream.Length);
                            return numRead;
                        },
                        stream.Length,
                        delegate () { return false; }
                    );
                    // Forces a full bar, because the integer truncation in the callback can leave
                    // the sum below 100.
                    this.jobInfo.CurrentProgress = this.jobInfo.MaxProgress;
                }
            } finally {
                // Only the temporary zip is deleted, never the caller's file.
                if (this.ZipFile) IOHelper.DeleteFileRetry(uploadPath);
            }
            // Moves to the second global step and resets local progress for the server phase.
            this.jobInfo.CurrentGlobalProgress = 1;
            this.jobInfo.CurrentProgress = 0;
            this.jobInfo.MaxProgress = 100;
        }
        #endregion
    }
}
