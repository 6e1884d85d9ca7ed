/*
 * Uploads a list of local Hunspell files to a server and then has the server copy them, all as one
 * client job with progress. DoJob runs UploadFilesToServer and then CopyFilesOnServer, and in
 * every case ends with Cleanup. Each uploaded file gets a new Guid, and the id and file-name pairs
 * are passed to a server-side copy job. The client waits for that job, mirrors its progress and
 * cancels or ends it depending on whether this job was cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.SpellCheck.Hunspell;
using RentaZo.Security;

namespace RentaZo.Networking.Client.WebSpelling
{
	internal class UploadHunspellFilesJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        private static readonly string localizationPrefix = $"{nameof(Networking)}.{nameof(Client)}.{nameof(WebSpelling)}.{nameof(UploadHunspellFilesJob)}.";

        private readonly string serverUrl;
        private readonly IReadOnlyList<string> files;

        public UploadHunspellFilesJob(string serverUrl, IReadOnlyList<string> files)
        {
            this.serverUrl = serverUrl;
            this.files = files;

            JobInfo.Description = RentaZoResourceManager.Instance.GetString(localizationPrefix + "JobInfoDescription");
        }

        public override void DoJob()
        {
            try
            {
                JobInfo.LogInfo(CommonProgressTexts.Begin);

                // One global step per uploaded file plus one for the server copy; EndStep adds
                // each of these, so 2 files give a maximum of 3.
                JobInfo.MaxGlobalProgress =  files.Count + 1;

                var uploadedFiles = UploadFilesToServer();
                CopyFilesOnServer(uploadedFiles);

                JobInfo.LogInfo(CommonProgressTexts.Finished);
                JobInfo.CurrentGlobalProgress = JobInfo.MaxGlobalProgress;
            }
            finally
            {
                // Temporary dictionary files are removed whether the job succeeded, failed or was
                // cancelled.
                Cleanup();
            }
        }

        private List<UploadedHunspellDictionaryFileParam> UploadFilesToServer()
        {
            LogNewPhase("UploadingFiles");
            var uploadedFiles = new List<UploadedHunspellDictionaryFileParam>();

            foreach (var file in files)
            {
                // Cancellation is checked before each file, so a file already being uploaded is
                // finished first; the files uploaded so far are then dropped and an empty list is
                // returned.
                if (JobInfo.IsCancelled)
                {
                    return new List<UploadedHunspellDictionaryFileParam>();
                }

                LogInfo("UploadingFile", new object[] { file });

                StartStep();
                var uploaded = UploadFile(file);
                uploadedFiles.Add(uploaded);
                EndStep();
            }

            return uploadedFiles;
        }

        private UploadedHunspellDictionaryFileParam UploadFile(string file)
        {
            // The Guid names the upload on the server, and the same id is sent later in the copy
            // request so the server can match the uploaded content to its file name.
            var id = Guid.NewGuid();
             ClientUploaderDownloader.UploadFile(serverUrl, id, file, JobInfo, false);
            return new UploadedHunspellDictionaryFileParam()
            {
                Id = id,
                Name = Path.GetFileName(file),
            };
        }

        private void CopyFilesOnServer(List<UploadedHunspellDictionaryFileParam> uploadedFiles)
        {
            LogNewPhase("CopyingFiles");

            StartStep();
            RunServerJobToCopy(uploadedFiles);
            EndStep();
        }

        private void RunServerJobToCopy(List<UploadedHunspellDictionaryFileParam> uploadedFiles)
        {
            // The version check comes before any server call, so an older server fails with
            // NotSupportedException without a copy job being started.
            if (!ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.UploadHunspellInServerAdmin, serverUrl))
            {
                throw new NotSupportedException("Uploading of Hunspell dictionaries is not supported in this server version.");
            }

            IServerMainConfigManager serverMainConfigManager = RemotingObjectFactory.GetServerMainConfigManager(serverUrl);
            Guid jobId = serverMainConfigManager.BeginCopyUploadedHunspellDictionaryFiles(uploadedFiles);
            // The job is registered before subscribing and waiting, so the job manager knows it
            // when progress events and the wait begin.
            ClientJobManager.Instance.RegisterServerJob(serverUrl, jobId, false);
            try
            {
                ClientJobManager.Instance.SubsribeToJobChange(jobId, ServerJobProgressChanged);
                // The wait lambda lets a cancel of this client job stop the wait early.
                ClientJobManager.Instance.WaitForJobToFinish(jobId, true, false, () => JobInfo.IsCancelled);
            }
            finally
            {
                // The unsubscribe runs before ending or cancelling, so no progress callback
                // updates this job afterwards. A cancelled client job cancels the server job;
                // otherwise the server job is ended normally.
                ClientJobManager.Instance.UnsubscribeFromJobChange(jobId, ServerJobProgressChanged);

                if (JobInfo.IsCancelled)
                {
                    ClientJobManager.Instance.CancelJob(jobId);
                }
                else
                {
                    ClientJobManager.Instance.EndJob(jobId);
                }
            }
        }

        private void StartStep() => JobInfo.CurrentProgress = 0;

        private void EndStep()
        {
            // Filling the current bar before raising the global count makes each finished step
            // show as complete.
            JobInfo.CurrentProgress = JobInfo.MaxProgress;
            JobInfo.CurrentGlobalProgress++;
        }

        private void ServerJobProgressChanged(JobInfo jobInfo)
        {
            // Copies the server job's long progress values into this job's inner bar, so the copy
            // phase shows server-side progress.
            JobInfo.MaxProgressL = jobInfo.MaxProgressL;
            JobInfo.CurrentProgressL = jobInfo.CurrentProgressL;
        }

        private static void Cleanup()
        {
            try
            {
                // Any failure in cleanup is swallowed so it cannot replace the exception or result
                // of DoJob.
                var fileManager = new HunspellDictionaryFileManager(false);
                fileManager.RemoveTemporaryFiles();
            }
            catch
            {
                // Ignore it
            }
        }

        private void LogInfo(string key, object[] args)
        {
            JobInfo.LogInfoLocalized(ExceptionMessageSources.Gui, localizationPrefix + key, args);
        }

        private void LogNewPhase(string key)
        {
            JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Gui, localizationPrefix + key);
        }
    }
}
