using System;

using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject
{
    /// <summary>
    /// Imports a localized image pack into a server project: uploads the zip, then the server imports it.
    /// (In no part of the first commit; written from its caller, the server translations list.)
    /// </summary>
    internal class ServerImageLocalizationPackImportJob : ClientJobMonitoringServerJobWithFileUpload<IGuiContextProgressForm>
    {
        private readonly Guid projectGuid;

        public ServerImageLocalizationPackImportJob(string packagePath, string serverUrl, Guid projectGuid)
            : base(serverUrl, packagePath, false)
        {
            this.projectGuid = projectGuid;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.JobInfo.ImportPack.Description");
        }

        protected override Guid startServerJob()
        {
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.DialogBoxes)
                .BeginImportImageLocalizationPack(projectGuid, new ImportImageLocalizationPackRequest { PackageFileGuid = FileUploadId });
        }
    }
}
