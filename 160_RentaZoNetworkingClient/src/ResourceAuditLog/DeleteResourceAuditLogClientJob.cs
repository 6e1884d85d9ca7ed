/*
 * Wraps a server-side resource audit log deletion as a client job. The constructor stores the
 * server URL and request and sets a localized job description. DoJob gets the remote manager,
 * starts the deletion, and then blocks until the server job reports that it has finished.
 */
using System;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerConfig.ResourceAuditLog;

namespace RentaZo.Networking.Client.ResourceAuditLog {
    class DeleteResourceAuditLogClientJob : JobBaseWithExecutionContext<IGuiContextProgressForm> {
        readonly string serverUrl;
        readonly ResourceAuditLogDeleteRequest deleteRequest;

        public DeleteResourceAuditLogClientJob(string serverUrl, ResourceAuditLogDeleteRequest deleteRequest) {
            // A null request is rejected at construction, so DoJob never sends one; serverUrl is
            // not checked here.
            if (deleteRequest == null) throw new ArgumentNullException();

            this.deleteRequest = deleteRequest;
            this.serverUrl = serverUrl;

            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.ResourceAuditLog.DeleteJob.Description");
        }

        public override void DoJob() {
            IServerConfigResourceAuditLogManager serverResourceAuditLogManager = RemotingObjectFactory.GetServerResourceAuditLogManager(serverUrl);

            // The server returns a job id rather than a result, and that id is what the wait call
            // below tracks until the server side finishes.
            Guid jobId = serverResourceAuditLogManager.BeginDeleteResourceAuditLog(deleteRequest);
            JobInfo.LogInfoLocalized(ExceptionMessageSources.RentaZoServerMessages, "Server.ServerAdmin.ResourceAuditLog.DeleteJob.Description");
            JobInfo.LogInfo(CommonProgressTexts.BeginningChartCalc);
            ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, jobId, false, true, false);
            JobInfo.LogInfo(CommonProgressTexts.FinalizingChartCalc);
        }
    }
}
