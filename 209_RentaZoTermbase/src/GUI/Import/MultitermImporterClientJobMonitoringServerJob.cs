/*
 * A client job that uploads a MultiTerm file and then monitors a server-side import into an
 * existing termbase. The base class handles the upload. startServerJob asks the server termbase
 * manager to begin the import, passing the upload id mapped to the uploaded file's name, the
 * underscorize and picklist options, and the target termbase Guid, and returns the server job's
 * Guid. When the job finishes, it logs the original local path unless the job was cancelled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Common.Remoting;
using RentaZo.Termbase.Common.Server;
using System.IO;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.Import
{
    public class MultitermImporterClientJobMonitoringServerJob : ClientJobMonitoringServerJobWithFileUpload<IGuiContextProgressForm>
    {
        #region Fields

        private Guid tbGuid;
        private bool underscorize;
        private bool autoExpandMultiplePicklist;
        /// <summary>
        /// The user's local path, used only in the finish log entry; the filePath given to the base
        /// class is what gets uploaded.
        /// </summary>
        private String originalFilePath;
        #endregion

        #region Constructor

        public MultitermImporterClientJobMonitoringServerJob(String serverUrl, String filePath, String originalFilePath, Guid tbGuid, bool underscorize, bool autoExpandMultiplePicklist, bool zipFile)
            : base(serverUrl, filePath, zipFile)
        {
            this.tbGuid = tbGuid;
            this.underscorize = underscorize;
            this.autoExpandMultiplePicklist = autoExpandMultiplePicklist;
            this.originalFilePath = originalFilePath;

            JobInfo.JobTypeId = RentaZo.Common.Job.JobTypeIds.ImportTB;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Import.TB.Caption");
        }
        #endregion

        #region Server job override

        protected override Guid startServerJob()
        {
            // Only the file name of the uploaded file, not its path, is sent, keyed by the upload
            // id returned from the upload step.
            Guid result = RemotingObjectFactory.GetServerTermbaseManager(serverUrl, RemotingGuiBehavior.Default).BeginImportFromMultiTermIntoExistingTb(
                tbGuid, new BeginImportFromMultiTermParams(new Dictionary<Guid,string>(){{FileUploadId,Path.GetFileName(UploadedFileName)}}, 
                    underscorize, autoExpandMultiplePicklist, false, null));

            return result;
        }
        protected override void onGUIContextAttached()
        {
            // The progress form is made hideable before the base handler runs, so the user can
            // dismiss it while the server job continues.
            GuiContext.MakeProgressFormHideable();
            base.onGUIContextAttached();
        }
        protected override void onFinished()
        {
            // A cancelled job skips both the base finishing step and the "imported from" log
            // entry.
            if (JobInfo.IsCancelled)
                return;

            base.onFinished();
            JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.ImportedFrom", null), originalFilePath));
        }
        #endregion
    }
}
