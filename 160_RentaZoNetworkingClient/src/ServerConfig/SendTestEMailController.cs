/*
 * Runs a client-side job that asks the server to send test e-mails and mirrors that server job's
 * progress. DoJob starts the server job, registers it with the client job manager, subscribes to
 * its progress, and blocks until it finishes or this job is cancelled.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerConfig;
using System;

namespace RentaZo.Networking.Client.ServerConfig
{
    public class SendTestEMailController : JobBaseWithExecutionContext<IGuiContextOwnerForm>
    {
        private readonly string serverUrl;
        private readonly SendTestEMailOptions options;

        public SendTestEMailController( string serverUrl, SendTestEMailOptions options )
        {
            this.serverUrl = serverUrl;
            this.options = options;
            // Job description is loaded from the resource manager, not hard-coded.
            JobInfo.Description = RentaZoResourceManager.Instance.GetString( "SendTestEMailJob.Description" );
        }

        public override void DoJob()
        {
            var configManager = RemotingObjectFactory.GetServerMainConfigManager( serverUrl );
            Guid jobId = configManager.BeginSendTestEMails( options );
            ClientJobManager.Instance.RegisterServerJob( serverUrl, jobId, false );
            try
            {
                ClientJobManager.Instance.SubsribeToJobChange( jobId, serverJobProgressChanged );
                // The lambda lets the wait return early once this job is marked cancelled.
                ClientJobManager.Instance.WaitForJobToFinish( jobId, true, false, () => this.JobInfo.IsCancelled );
            }
            finally
            {
                // Runs even when subscribing or waiting throws, so the registered server job is
                // always either cancelled or ended.
                if ( JobInfo.IsCancelled )
                    ClientJobManager.Instance.CancelJob( jobId );
                else
                    ClientJobManager.Instance.EndJob( jobId );
            }
        }

        void serverJobProgressChanged( JobInfo jobInfo )
        {
            // Copies the server job's progress and error flags onto this job's own info.
            JobInfo.UpdateProgressAndErrorFlags( jobInfo );
        }
    }
}
