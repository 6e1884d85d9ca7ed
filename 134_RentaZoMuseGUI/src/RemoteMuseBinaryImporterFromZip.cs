using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Job;
using System;
using RentaZo.Muse.Common.Server;
using RentaZo.Controls;

namespace RentaZo.Muse.GUI
{
    public class RemoteMuseBinaryImporterFromZip : RentaZo.Common.Job.JobBaseWithExecutionContext<IGuiContextProgressForm>
    {

        protected readonly string serverUrl;
        protected readonly string filePathToImportFrom;
        protected readonly Guid museToImportInto;


        /// <summary>
        /// Imports a muse resource from a file.
        /// </summary>
        /// <param name="filePathToImportFrom">Path of the file to import.</param>
        /// <param name="serverUrl">Server url of the new muse.</param>
        public RemoteMuseBinaryImporterFromZip(string filePathToImportFrom, string serverUrl)
            : this(filePathToImportFrom, serverUrl, Guid.Empty)
        {
        }

        /// <summary>
        /// Imports a muse resource from a file.
        /// </summary>
        /// <param name="filePathToImportFrom">Path of the file to import.</param>
        /// <param name="serverUrl">Server url of the muse.</param>
        /// <param name="museToImportInto">Muse to import into, or an empty guid to create a new one.</param>
        public RemoteMuseBinaryImporterFromZip(string filePathToImportFrom, string serverUrl, Guid museToImportInto)
            : base()
        {
            this.serverUrl = serverUrl;
            this.filePathToImportFrom = filePathToImportFrom;
            this.JobInfo.Description = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Muse.RemoteMuseBinaryImporterFromZip.Description");
            this.museToImportInto = museToImportInto;
        }

        /// <summary>
        /// Uploads the file and imports it into a muse on the server.
        /// </summary>
        public override void DoJob()
        {
            // Two global steps: the upload of the local zip, then the server import job.
            this.JobInfo.MaxGlobalProgress = 2;
            this.JobInfo.CurrentGlobalProgress = 0;


            // The client picks the upload id, and the server import call below uses it to locate
            // the uploaded file.
            Guid uploadedFileId = Guid.NewGuid();
            this.JobInfo.LogInfoLocalized(RentaZo.Common.ExceptionMessageSources.ClientCore, "Muse.RemoteMuseBinaryImporterFromZip.Upload");
            RentaZo.Controls.Utils.ClientUploaderDownloader.UploadFile(this.serverUrl, uploadedFileId, this.filePathToImportFrom, this.JobInfo, false);

            // A cancelled upload stops part-way, so the server import is not started on it.
            if (this.JobInfo.IsCancelled) return;

            this.JobInfo.CurrentGlobalProgress++;
            this.JobInfo.CurrentProgress = 0;

            IServerMuseManager manager = RemotingObjectFactory.GetServerMuseManager(this.serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Standard);

            this.JobInfo.LogInfoLocalized(RentaZo.Common.ExceptionMessageSources.ClientCore, "Muse.RemoteMuseBinaryImporterFromZip.Import");

            Guid serverJob;

            // An empty guid means no target was given, so the server creates a new resource;
            // otherwise the data goes into the existing one.
            if (this.museToImportInto == System.Guid.Empty)
            {
                serverJob = manager.BeginCreateAndImportFromZip(uploadedFileId);
            }
            else
            {

                serverJob = manager.BeginDataBaseImportFromZip(this.museToImportInto, uploadedFileId);
            }

            // The job blocks here until the server import finishes, so the progress count reaches
            // 2 only afterwards.
            ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, serverJob, false, true, false);
            this.JobInfo.CurrentGlobalProgress++;
        }
    }
}
