/*
 * Pulls the MT settings resources of a server project into its local copy as a job that reports
 * progress. It asks the server for the project's import info and passes the resource info to a
 * sync helper, together with the job's progress and the project document. The helper then adds the
 * MT settings resources to the document.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ProjectSync;
using RentaZo.Project.Synchronization;
using System;


namespace RentaZo.Project.TabDocuments
{
    /// <summary> Synchronization of the MT settings resources of a local copy project with the resources of the server.</summary>
    public class MTResourceSyncJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        private readonly ProjectDocument projectDocument;

        private readonly bool createMTTelemetry;

        public MTResourceSyncJob(ProjectDocument projectDocument, bool createMTTelemetry)
        {
            this.projectDocument = projectDocument;
            this.createMTTelemetry = createMTTelemetry;
            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("MTResourceSyncJob.JobDescription");
        }


        public override void DoJob()
        {
            // Only a local copy project has a server project to sync from, so any other project
            // stops the job before any server call.
            if (!this.projectDocument.IsLocalCopyProject)
                throw new InvalidOperationException();

            string serverAddress = this.projectDocument.ServerURLForServerProject;
            Guid gserverProjectGuid = this.projectDocument.ServerProjectGuid.Value;
            IServerProjectManager restartedProj = RemotingObjectFactory.GetServerProjectManager(serverAddress, RemotingGuiBehavior.ResourceCenter);
            // The import info supplies the server-side resource info that the helper works from.
            ServerProjectImportInfo importInfo = restartedProj.GetProjectImportInfo(gserverProjectGuid);


            LocalCopyResourceSyncHelper localCopyResourceSyncHelper = new LocalCopyResourceSyncHelper(new LocalCopyResourceSyncHelper.Parameters
            {
                Progress = this.JobInfo,
                ProjectDocument = this.projectDocument,
                ServerAddress = this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName,
                ServerProjectResourceInfo = importInfo.ResourceInfo
            });

            // Only resources of the MTSettings type are synced here, and createMTTelemetry is
            // passed on to the helper unchanged.
            localCopyResourceSyncHelper.AddLightResToProjectByType("MTSettings", this.projectDocument.MTSettingsResources, createMTTelemetry);
            this.JobInfo.LogInfo(CommonProgressTexts.Ready);
        }
    }
}
