/*
 * Client job that asks the server to synchronize a project with LT. The constructor creates the
 * remoting manager and sets the job description. startServerJob sends a request carrying the
 * project guid and the reset flag, and returns the guid that BeginSynchronizeLTProject gives back.
 */
using System;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    internal class SynchronizeLTProjectJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly IServerProjectManager serverProjectManager;
        private readonly Guid serverProjectGuid;
        private readonly bool resetProjectOnLT;

        public SynchronizeLTProjectJob(string serverUrl, Guid serverProjectGuid, bool resetProjectOnLT)
            : base(serverUrl)
        {
            // The remoting proxy is created once here and reused by startServerJob.
            serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.IsInteractive);
            this.serverProjectGuid = serverProjectGuid;
            this.resetProjectOnLT = resetProjectOnLT;

            JobInfo.Description = RentaZoResourceManager.Instance.GetString("SynchronizeLTProjectJob.Description");
        }

        protected override Guid startServerJob()
        {
            // resetProjectOnLT is forwarded unchanged in the request.
            var resultGuid = this.serverProjectManager.BeginSynchronizeLTProject(
                new LTProjectSynchronizationRequest(serverProjectGuid, resetProjectOnLT)
                );

            return resultGuid;
        }
    }
}
