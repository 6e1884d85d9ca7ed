/*
 * Runs a job that starts a server-side import of a project's documents from its content source,
 * and leaves monitoring of that server job to the base class. The only work specific to this job
 * is startServerJob, which sends the project GUID and the simulateGetChanges flag to the server
 * and returns the server job's GUID.
 */
using System;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;

namespace RentaZo.Project.ServerProject
{
    public class ServerProjectImportFromCCController : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly Guid serverProjectGuid;
        private readonly bool simulateGetChanges;

        public ServerProjectImportFromCCController(string serverUrl, Guid serverProjectGuid, bool simulateGetChanges) : base(serverUrl, true)
        {
            this.serverProjectGuid = serverProjectGuid;
            this.simulateGetChanges = simulateGetChanges;
            jobInfo.Description = RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.Description");
        }

        protected override Guid startServerJob()
        {
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.DialogBoxes).BeginImportDocumentsFromContentSource(serverProjectGuid, simulateGetChanges);
        }
    }
}
