/*
 * Exports a muse held on a server to a local zip file in two steps. It starts an export job on the
 * server and waits for it, then downloads the result to the given path. The guid of the server job
 * is also the key used for the download, and a cancellation during the server step skips the
 * download.
 */
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Muse.Common.Server;
using System;

namespace RentaZo.Muse.GUI
{
    public class RemoteMuseBinaryExporterToZip : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {

        protected readonly Guid museGuid;
        protected readonly string serverUrl;
        protected readonly string filePathToExportTo;


        /// <summary>
        /// Exports a muse resource to a file.
        /// </summary>
        /// <param name="museGuid">Source muse guid</param>
        /// <param name="serverUrl">Server url.</param>
        /// <param name="filePathToExportTo">Path to save the file.</param>
        public RemoteMuseBinaryExporterToZip(Guid museGuid, string serverUrl, string filePathToExportTo)
            : base()
        {
            this.museGuid = museGuid;
            this.serverUrl = serverUrl;
            this.filePathToExportTo = filePathToExportTo;
            this.JobInfo.Description = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Muse.RemoteMuseBinaryExporterToZip.Description");
        }

        /// <summary>
        /// Exports a muse resource to a file.
        /// </summary>
        public override void DoJob()
        {
            // One global step is for the server export and one for the download.
            this.JobInfo.MaxGlobalProgress = 2;
            this.JobInfo.CurrentGlobalProgress = 0;
            IServerMuseManager manager = RemotingObjectFactory.GetServerMuseManager(this.serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Standard);

            this.JobInfo.LogInfoLocalized(RentaZo.Common.ExceptionMessageSources.ClientCore, "Muse.RemoteMuseBinaryExporterToZip.Export");

            // The returned job guid is used both to wait for the server job and, below, to name
            // the file that is downloaded.
            Guid zipExportJobGuid = manager.BeginExportToZip(this.museGuid);
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, zipExportJobGuid, false, true, false);

            this.JobInfo.CurrentGlobalProgress++;
            // Resetting the step progress lets the download report from zero.
            this.JobInfo.CurrentProgress = 0;

            // If the job was cancelled while the server export ran, no file is written and global
            // progress stays at 1.
            if (!this.JobInfo.IsCancelled)
            {
                this.JobInfo.LogInfoLocalized(RentaZo.Common.ExceptionMessageSources.ClientCore, "Muse.Downloading");
                RentaZo.Controls.Utils.ClientUploaderDownloader.DownloadFile(this.serverUrl, zipExportJobGuid, this.filePathToExportTo, this.JobInfo, false);



                this.JobInfo.CurrentGlobalProgress++;
            }

        }

    }
}
