/*
 * Runs server-side work on behalf of the client and returns its result, plus a separate job that
 * copies one .mqxlz file from a server project. In the generic base, DoJob calls startJobOnServer,
 * blocks until the server job ends, and then offers the job result to onHasServerJobResult. If
 * that hook declines, DoJob downloads a file into a temporary path and passes its stream to
 * getResultFromFile. Two thin subclasses fix the execution-context type to a GUI owner form or to
 * no GUI. The mqxlz job pulls the file from the "Deleted Documents" folder in 102400-byte chunks
 * and retries on server timeouts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project
{
    /// <summary>
    /// Variant whose execution context is an IGuiContextOwnerForm; it adds nothing but the type
    /// binding.
    /// </summary>
    internal abstract class DownloadDataFromServerJobResultOrFileJob<TResult>
        : DownloadDataFromServerJobResultOrFileJobBase<TResult, IGuiContextOwnerForm>
    {
        protected DownloadDataFromServerJobResultOrFileJob(string serverUrl) : base(serverUrl) { } 
    }

    /// <summary>
    /// Variant for running without a GUI, bound to INoGuiContext.
    /// </summary>
    internal abstract class DownloadDataFromServerJobResultOrFileJobNoGui<TResult> : 
        DownloadDataFromServerJobResultOrFileJobBase<TResult, INoGuiContext>
    {
        protected DownloadDataFromServerJobResultOrFileJobNoGui(string serverUrl) : base(serverUrl) { }
    }

    /// <summary>
    /// Subclasses supply three hooks: startJobOnServer, onHasServerJobResult and getResultFromFile;
    /// DoJob calls them in that order, and the last one only when the direct result is not used.
    /// </summary>
    internal abstract class DownloadDataFromServerJobResultOrFileJobBase<TResult, TGuiContext>
        : JobBaseWithExecutionContext<TGuiContext>
          where TGuiContext: IGuiContext
    {
        protected readonly string serverUrl;

        /// <summary>
        /// Global progress counts steps 0 to 3: 1 after the server job ends, 2 after the download,
        /// 3 when Result is set; the direct-result path jumps from 1 to 3.
        /// </summary>
        protected DownloadDataFromServerJobResultOrFileJobBase(string serverUrl)
        {
            this.serverUrl = serverUrl;

            // #63842: We won't show progress at this moment.
            // The "global progress" is the progress of this function.
            JobInfo.MaxGlobalProgress = 3;
            JobInfo.CurrentGlobalProgress = 0;
        }

        /// <summary>
        /// Returns the server job's Guid; the out flag says whether the job result object may
        /// already carry the data, so that onHasServerJobResult is worth calling.
        /// </summary>
        protected abstract Guid startJobOnServer(out bool expectingJobResult);

        /// <summary>
        /// Returns true when result was taken from jobResult; on false, the serverFileId it sets
        /// becomes the id of the file to download.
        /// </summary>
        protected abstract bool onHasServerJobResult(object jobResult, out TResult result, out Guid serverFileId);

        public override void DoJob()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DownloadDataFromServerJobResultOrFileJob.RequestingDataFromServer"));
            JobInfo.LogInfo(CommonProgressTexts.Starting);

            bool expectingJobResult;
            var jobGuid = startJobOnServer(out expectingJobResult);

            // Blocks until the server job finishes and returns its result object, which may be
            // null; a null result or a false flag skips straight to the file download.
            var jobResult = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, jobGuid, false, false, false);
            // #63842: The job can be canceled in a webuser-controlled scenario.
            if (JobInfo.IsCancelled)
            {
                return; // At this point, we don't care about the result or anything else
            }
            JobInfo.LogInfo(CommonProgressTexts.Finished);

            // OK, at this point the server has done what we could have done on the client side
            // (anything involving document reading and processing).  We are going to download
            // the result, and unfortunately we don't know at this point whether we just have to
            // transfer a file (the document) or we have to wait for some way-too-big "airplane"
            // string that takes memory and bandwidth alike.
            JobInfo.CurrentGlobalProgress = 1;
            // Default file id is the job's own Guid; it stays so when the condition below
            // short-circuits before onHasServerJobResult can set it.
            Guid serverResultFileId = jobGuid;
            TResult result;
            if (expectingJobResult && jobResult != null 
                && onHasServerJobResult(jobResult, out result, out serverResultFileId))
            {
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DownloadDataFromServerJobResultOrFileJob.ProcessingDownloadedData"));
                Result = result;

                JobInfo.CurrentGlobalProgress = 3;
                return;
            }

            string tempFile;
            // tempFile is only valid inside this using block, so the download and the parse both
            // happen within it.
            using (TempPathHelper.GetTempFileForScope(out tempFile))
            {
                // First, download it...
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DownloadDataFromServerJobResultOrFileJob.DownloadingData"));
                JobInfo.StatusNewPhase(CommonProgressTexts.Starting);
                // Progress of the transfer is reported through JobInfo, framed by the two
                // StatusNewPhase calls.
                ClientUploaderDownloader.DownloadFile(serverUrl, serverResultFileId, tempFile, JobInfo);
                JobInfo.StatusNewPhase(CommonProgressTexts.Finished);

                // ...and read.
                JobInfo.CurrentGlobalProgress = 2;
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DownloadDataFromServerJobResultOrFileJob.ProcessingDownloadedData"));
                JobInfo.StatusNewPhase(CommonProgressTexts.Starting);
                JobInfo.CurrentProgress = 0;

                // The file is opened read-only after the download completes, and the stream is
                // closed before the temp scope ends.
                using (var r = new FileStream(tempFile, FileMode.Open, FileAccess.Read))
                {
                    Result = getResultFromFile(r);
                }

                JobInfo.StatusNewPhase(CommonProgressTexts.Finished);
                JobInfo.CurrentGlobalProgress = 3;
            }
        }

        /// <summary>
        /// Builds the result from the downloaded file's content; the stream is positioned at the
        /// start of a freshly opened file.
        /// </summary>
        protected abstract TResult getResultFromFile(Stream r);
    }



    /// <summary>
    /// Copies one document's .mqxlz file from a server project's deleted-documents area to a local
    /// path, chunk by chunk, with progress measured in bytes.
    /// </summary>
    public class DownloadMqxlzJob : JobWithProgressFormBaseOld
    {
        private const string deletedDocumentDir = "Deleted Documents";

        private IServerProjectManager serverProjectManager;
        private Guid serverProjectGuid;
        private Guid documentGuid;
        private string documentName;
        private string documentTargetLangCode;
        private string targetFilePath;

        public DownloadMqxlzJob(System.Windows.Forms.Form ownerForm, string serverUrl, Guid serverProjectGuid, Guid documentGuid, string documentName, string documentTargetLangCode, string targetFilePath) : 
            base(ownerForm, null)
        {
            // The remoting manager is created once from serverUrl, and every size and chunk
            // request goes through it.
            serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.Default);
            this.serverProjectGuid = serverProjectGuid;
            this.documentGuid = documentGuid;
            this.documentName = documentName;
            this.documentTargetLangCode = documentTargetLangCode;
            this.targetFilePath = targetFilePath;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("DownloadMqxlz.ProgressLog.Caption");
        }

        public override void DoJob()
        {
            JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("Common.Downloading"), Path.GetFileName(targetFilePath)));

            // For name "Report" and language code "deu" this gives "Deleted
            // Documents\<documentGuid>\Report_deu.mqxlz" on Windows.
            string serverFilePath = Path.Combine(deletedDocumentDir, Path.Combine(documentGuid.ToString(), documentName + "_" + documentTargetLangCode + ".mqxlz"));
            long fileSize = serverProjectManager.GetFileSize(serverProjectGuid, serverFilePath);
            // Both progress bars use the file size in bytes as their maximum, cast to int.
            JobInfo.MaxGlobalProgress = (int)fileSize;
            JobInfo.MaxProgress = (int)fileSize;

            int offset = 0;
            // Chunk size is 102400 bytes; the array is replaced by the out parameter on each call,
            // so this allocation only sets the initial value.
            byte[] data = new byte[102400];
            using (FileStream fileStream = new FileStream(targetFilePath, FileMode.Create, FileAccess.Write))
            {
                // Counts the timeouts allowed in a row for one chunk; it is reset after every
                // successful call.
                int retriesLeft = 3;
                int numOfBytes;
                do
                {
                    try
                    {
                        data = null;
                        numOfBytes = serverProjectManager.GetFileBytes(serverProjectGuid, serverFilePath, out data, offset, 102400);
                    }
                    catch (Exception e)
                    {
                        if (ExceptionHandlerHelper.IsServerTimeoutError(e))
                        {
                            // On the third consecutive timeout the exception is rethrown.
                            // Otherwise numOfBytes is set to 1 so the while condition holds, and
                            // continue jumps to that condition. Offset is unchanged, so the same
                            // chunk is requested again.
                            if (--retriesLeft <= 0)
                                throw;
                            numOfBytes = 1;
                            continue;
                        }
                        throw;
                    }
                    // Cancelling returns early; the using block still closes the stream, leaving a
                    // partly written file.
                    if (JobInfo.IsCancelled)
                        return;
                    // Zero bytes marks the end of the file: a 250000-byte file arrives as 102400,
                    // 102400 and 45200 bytes, then a fourth call returning 0 ends the loop.
                    if (numOfBytes > 0)
                    {
                        offset += numOfBytes;
                        fileStream.Write(data, 0, numOfBytes);
                        JobInfo.CurrentGlobalProgress += numOfBytes;
                        JobInfo.CurrentProgress += numOfBytes;
                    }
                    retriesLeft = 3;
                }
                while (numOfBytes > 0);
                fileStream.Close();
            }
        }
    }
}
