using System;
using System.Text;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject
{
    /// <summary>
    /// From the client, see how a server job is executed to the end, while communicating with the user. See base class for details.
    /// </summary>
    internal class BatchChangeDeadlineClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly BatchChangeDeadlineRequest request;
        public BatchChangeDeadlineClientJob(string serverUrl, BatchChangeDeadlineRequest request)
            : base(serverUrl)
        {
            this.request = request;

            // This localized text describes the job to the user.
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("BatchChangeDeadlineJob.Description");
        }

        /// <summary>
        /// The returned id identifies the server job that the base class follows to its end.
        /// </summary>
        protected override Guid startServerJob()
        {
            IServerProjectManager serverProjectManager =
                RemotingObjectFactory.GetServerProjectManager(serverUrl);
            return serverProjectManager.BeginBatchChangeDeadline(request);
        }
    }
}
