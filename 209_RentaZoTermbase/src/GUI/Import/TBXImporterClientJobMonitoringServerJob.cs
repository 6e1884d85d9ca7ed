using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;

namespace RentaZo.Termbase.GUI.Import
{
    /// <summary>
    /// Written from its callers (TBImporter; no part holds it): uploads a TBX file (zipped) and has the server
    /// import it into an existing online term base, following the server job until it finishes.
    /// </summary>
    public class TBXImporterClientJobMonitoringServerJob : ClientJobMonitoringServerJobWithFileUpload<IGuiContextProgressForm>
    {
        #region Fields

        private readonly Guid tbGuid;
        private readonly TBXImportOptions options;
        private readonly string originalFilePath;
        #endregion

        #region Constructor

        public TBXImporterClientJobMonitoringServerJob(Guid tbGuid, string serverUrl, string filePath, TBXImportOptions options)
            : base(serverUrl, filePath, true)
        {
            this.tbGuid = tbGuid;
            this.options = options;
            this.originalFilePath = filePath;

            JobInfo.JobTypeId = RentaZo.Common.Job.JobTypeIds.ImportTB;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Import.TB.Caption");
        }
        #endregion

        #region Server job override

        protected override Guid startServerJob()
        {
            // The upload is passed by its upload id with the bare file name, so the server never
            // sees a client path.
            return RemotingObjectFactory.GetServerTermbaseManager(serverUrl, RemotingGuiBehavior.Default).BeginImportFromTBXIntoExistingTB(
                tbGuid, new BeginImportFromTBXParams
                {
                    Files = new Dictionary<Guid, string> { { FileUploadId, Path.GetFileName(UploadedFileName) } },
                    Options = options
                });
        }

        protected override void onGUIContextAttached()
        {
            GuiContext.MakeProgressFormHideable();
            base.onGUIContextAttached();
        }

        protected override void onFinished()
        {
            if (JobInfo.IsCancelled)
                return;

            base.onFinished();
            JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.ImportedFrom", null), originalFilePath));
        }
        #endregion
    }
}
