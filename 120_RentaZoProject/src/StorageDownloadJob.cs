/*
 * Runs a two-phase download job. The first phase fetches the selected filesystem entries from the
 * server as one zip at downloadPath. The second phase waits until an outside caller sets
 * IsSecondPhaseFinished to signal that it has consumed the files. AreFilesDownloaded is set after
 * the first phase, so other code can poll it before reading the zip. The second phase's progress
 * range is MaxProgressForSecondPhase, which callers set and then advance once per file.
 */
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Project.ServerProject.OnlineProjectFilesystem;
using System;
using System.Text;
using System.Threading;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common;

namespace RentaZo.Project
{
    public class StorageDownloadJob: JobBaseWithExecutionContext<Controls.Job.IGuiContextProgressForm>
    {
        /// <summary>
        /// Static, so it is shared by every instance, and only one job's DoJob body runs at a time
        /// in the process.
        /// </summary>
        private static object syncRoot = new Object();
        private bool areFilesDownloaded = false;
        private string downloadPath;
        private FilesystemEntryId[] filesToDownload;
        readonly ClientProjectFilesystemManager filesystemManager;

        public StorageDownloadJob(ClientProjectFilesystemManager filesystemManager, string downloadPath, FilesystemEntryId[] filesToDownload)
        {
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("StorageDownloadJob.DialogTitle");
            this.downloadPath = downloadPath;
            this.filesToDownload = filesToDownload;
            this.filesystemManager = filesystemManager;
        }

        public bool AreFilesDownloaded => areFilesDownloaded;

        public string DownloadPath => downloadPath;

        public bool IsSecondPhaseFinished { get; set; }

        public int MaxProgressForSecondPhase { get; set; }

        public override void DoJob()
        {
            // TryEnter does not wait, so a call made while any job holds the lock returns at once
            // without downloading.
            if (!Monitor.TryEnter(syncRoot)) return;
            try {
                // A job that has already downloaded does nothing when run again, and an empty or
                // null id list ends without any progress.
                if (areFilesDownloaded) return;
                if (filesToDownload == null || filesToDownload.Length == 0) return;

                JobInfo.MaxGlobalProgress = 2;
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("OnlineProjectFilesystem.DownloadJob.DownloadingFiles"));

                if (JobInfo.IsCancelled) return;

                DownloadProjectFileSystemAsZipClientJob downloadJob = this.filesystemManager.BeginDownloadAsZip(downloadPath, this.filesToDownload, false);
                // Blocks until the zip client job finishes, so the flag set next means the zip is
                // on disk.
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this,
                        downloadJob, false, false, true);

                areFilesDownloaded = true;

                JobInfo.CurrentGlobalProgress++;
                JobInfo.MaxProgress = this.MaxProgressForSecondPhase;

                // Polls once a second. The check ct > maxTry lets about 601 iterations pass,
                // roughly ten minutes, before it gives up without taking the second global
                // progress step.
                int maxTry =  10 * 60; // 10min waiting
                int ct = 0;
                while (!IsSecondPhaseFinished)
                {
                    if (JobInfo.IsCancelled || ct > maxTry) return;
                    ct++;
                    System.Threading.Thread.Sleep(1000);
                }

                JobInfo.CurrentGlobalProgress++;
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }
    }
}
