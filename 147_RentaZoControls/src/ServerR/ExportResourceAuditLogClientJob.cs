// Written for the build (no part held it): the export job of 160's resource audit log page (ResourceAuditLogConfigPage,
// which imports this namespace and runs the job behind a progress form).
using System;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.Networking.Common.ServerConfig.ResourceAuditLog;

namespace RentaZo.Controls.ServerR
{
    /// <summary>
    /// Has the server export its resource audit log for the request's date range and saves the result (CSV) to savePath.
    /// </summary>
    public class ExportResourceAuditLogClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly string savePath;
        private readonly ResourceAuditLogExportRequest exportRequest;

        public ExportResourceAuditLogClientJob(string serverUrl, string savePath, ResourceAuditLogExportRequest exportRequest)
            : base(serverUrl, false)
        {
            if (savePath == null || exportRequest == null) throw new ArgumentNullException();

            this.savePath = savePath;
            this.exportRequest = exportRequest;
        }

        protected override Guid startServerJob()
        {
            return RemotingObjectFactory.GetServerResourceAuditLogManager(serverUrl).BeginExportResourceAuditLog(exportRequest);
        }

        protected override void onFinished()
        {
            // The server job's result is the exported file.
            ClientUploaderDownloader.DownloadFile(serverUrl, serverJobId, savePath, jobInfo, true);
            jobInfo.LogInfo(CommonProgressTexts.AllFinished);
        }
    }
}
