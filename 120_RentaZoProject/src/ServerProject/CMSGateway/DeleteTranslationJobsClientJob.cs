/*
 * Deletes translation jobs on the server as a client job shown with progress: the constructor
 * stores the request and sets the localized description, and startServerJob starts the deletion on
 * the server project manager for the URL and returns the server's job Guid to the base class.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Utils.Gui;
using System;
using System.Text;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public class DeleteTranslationJobsClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        readonly DeleteTranslationJobsRequest request;

        public DeleteTranslationJobsClientJob(string serverUrl, DeleteTranslationJobsRequest request)
            : base(serverUrl)
        {
            this.request = request;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("DeleteTranslationJobsClientJob.Description");
        }

        protected override Guid startServerJob()
            => RemotingObjectFactory.GetServerProjectManager(serverUrl)
                    .BeginDeleteTranslationJobs(request);
    }
}
