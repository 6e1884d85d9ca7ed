/*
 * Runs a server-side export of local users to CSV and then downloads the result into a local file.
 * startServerJob starts the export and stores the security manager and job id, which onFinished
 * reuses to fetch the file and release it on the server, so it must run first. Global progress
 * goes 0 during the export, 1 during the download and 2 when done.
 */
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.Resources;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.Security;
using Bridarix.Utils.Utils;
using System;
using System.IO;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.Security
{
    internal class ExportServerUsersToCsvClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private Guid jobGuid;
        private readonly bool includeDeactivated;
        private readonly string savePath;
        private ISecurityManager securityManager;
        public ExportServerUsersToCsvClientJob(string serverUrl, bool includeDeactivated, string savePath)
            : base(serverUrl, false)
        {
            this.includeDeactivated = includeDeactivated;
            this.savePath = savePath;
        }

        protected override void prepareBeforeStartingServerJob()
        {
            // Two global steps: the server export, then the download.
            jobInfo.MaxGlobalProgress = 2;
            jobInfo.CurrentGlobalProgress = 0;
        }

        protected override Guid startServerJob()
        {
            securityManager = RemotingObjectFactory.GetSecurityManager(serverUrl, RemotingGuiBehavior.Default);
            jobGuid = securityManager.BeginExportLocalUsersToCsv(includeDeactivated);

            return jobGuid;
        }

        protected override void onFinished()
        {
            jobInfo.LogInfoLocalized(ExceptionMessageSources.Default, "ServerUsersCsvExport.StartingDownload");

            jobInfo.CurrentGlobalProgress = 1;

            // FileMode.Create truncates any existing file at savePath.
            using (var fs = File.Open(savePath, FileMode.Create, FileAccess.Write))
            {
                // The chunk lambda ignores the incoming buffer and size, takes both from the
                // server call, and writes bytesRead bytes at the requested offset; the second
                // lambda hands cancellation to the download loop.
                UploaderDownloader.Download((buffer, getBytesSize, size, offset) =>
                {
                    int bytesRead = securityManager.GetCsvFileBytes(jobGuid, out buffer, out size, offset);

                    fs.Seek(offset, SeekOrigin.Begin);
                    fs.Write(buffer, 0, bytesRead);

                    jobInfo.MaxProgress = (int)size;
                    jobInfo.CurrentProgress = (int)offset;

                    return bytesRead;
                },
                () => jobInfo.IsCancelled);
            }

            // Runs even after cancellation, so the server is told the download ended either way.
            securityManager.CsvDownloadFinished(jobGuid);

            jobInfo.CurrentGlobalProgress = 2;

            if (jobInfo.IsCancelled)
            {
                // The stream is already closed by the using block, so the partial file can be
                // deleted.
                File.Delete(savePath);
                return;
            }

            jobInfo.LogInfo(CommonProgressTexts.AllFinished);
        }
    }
}
