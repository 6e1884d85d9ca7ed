/*
 * Runs the user replacement as a client job that watches a job on the server. The constructor
 * stores the parameters and sets a localized description. startServerJob asks the server's project
 * manager to begin the replacement and returns that job's Guid.
 */
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;
using System;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    class ReplaceUserClientJob<TGuiContext> : ClientJobMonitoringServerJob<TGuiContext> where TGuiContext : Common.Job.IGuiContext
    {
        private readonly ReplaceUserParams replaceParams;

        public ReplaceUserClientJob(string serverUrl, ReplaceUserParams replaceParams)
            : base(serverUrl, true)
        {
            this.replaceParams = replaceParams;
            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("ServerProject.ReplaceUser.JobDescription");
        }

        protected override Guid startServerJob()
        {
            var serverProjectMananger = RemotingObjectFactory.GetServerProjectManager(this.serverUrl, default(RemotingGuiBehavior));
            // The Guid returned here identifies the server-side job being monitored.
            return serverProjectMananger.BeginReplaceUser(replaceParams);
        }
    }
}
