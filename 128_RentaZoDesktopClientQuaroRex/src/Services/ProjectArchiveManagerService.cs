/*
 * Implements the project archive manager contract by forwarding each call to the inherited
 * PostSync or PostSyncWith helper, with a route under project-archive-manager and the method's
 * name. Unlike the filesystem manager, arguments go through as the body unchanged: the string
 * array, the Guid array or the settings object. Begin methods return the Guid from the reply.
 */
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.ServerProject.ArchiveProject;
using Microsoft.Extensions.Logging;
using System;
using System.ServiceModel;
namespace RentaZo.Desktop.Client.QuaroRex.Services
{
	public class ProjectArchiveManagerService : CompatibilityServiceBase, IProjectArchiveManager, ICompatibilityService<IProjectArchiveManager>, ICompatibilityService
	{
		private const string apiUrl = "project-archive-manager";
		public IProjectArchiveManager Service => this;
		public ProjectArchiveManagerService(ILogger<ProjectArchiveManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter, null)
		{
		}
		public override Bridarix.Utils.WCF.Server.ContractWithAddress ContractWithAddress => null;
		public override Type GetServiceContractType()
		{
			return typeof(IProjectArchiveManager);
		}
		public Guid BeginListArchivesRecursive()
		{
			// Takes no arguments, so the body-less PostSync overload is used and only a Guid comes
			// back.
			return PostSync<Guid>("project-archive-manager/begin-list-archives-recursive", "BeginListArchivesRecursive");
		}
		public void TryDeleteArchives(string[] fileNames)
		{
			// The file name array itself is the body, and no reply value is read.
			PostSyncWith<string[]>("project-archive-manager/try-delete-archives", fileNames, "TryDeleteArchives");
		}
		public Guid BeginRestoreArchive(RestoreProjectArchiveSettings settings)
		{
			return PostSyncWith<RestoreProjectArchiveSettings, Guid>("project-archive-manager/begin-restore-archive", settings, "BeginRestoreArchive");
		}
		public Guid BeginArchiveProject(ArchiveProjectSettings settings)
		{
			return PostSyncWith<ArchiveProjectSettings, Guid>("project-archive-manager/begin-archive-project", settings, "BeginArchiveProject");
		}
		public ProjectsToBeArchivedInfo GetProjectsToBeArchivedInfo(Guid[] projects)
		{
			return PostSyncWith<Guid[], ProjectsToBeArchivedInfo>("project-archive-manager/get-projects-to-be-archived-info", projects, "GetProjectsToBeArchivedInfo");
		}
	}
}
