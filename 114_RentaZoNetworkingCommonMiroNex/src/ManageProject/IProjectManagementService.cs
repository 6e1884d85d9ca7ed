using System;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using RentaZo.Networking.Common.MiroNex.ManageProject.History;
using RentaZo.Networking.Common.MiroNex.ManageProject.Resources;
using RentaZo.Networking.Common.MiroNex.ManageProject.People;
using RentaZo.Networking.Common.MiroNex.ManageProject.Reports;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings;
using System.Threading.Tasks;
using RentaZo.Networking.Common.MiroNex.ManageProject.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Overview;

namespace RentaZo.Networking.Common.MiroNex.ManageProject
{
	/// <summary>
	/// Service for managing projects.
	/// </summary>
	[ServiceContract]
	public interface IProjectManagementService : IProjectHistoryService, IProjectResourcesService, IProjectPeopleService, IProjectReportService, IProjectTranslationService, IProjectSettingsService
	{
		/// <summary>
		/// Gets the project header.
		/// </summary>
		[OperationContract]
		Task<ProjectHeader> GetProjectHeader(Guid projectId);

		/// <summary>
		/// Starts a managed project.
		/// </summary>
		/// <param name="projectId">The project id.</param>
		[OperationContract]
		Task<Guid> LaunchManagedProject(Guid projectId);

		/// <summary>
		/// Wraps up a managed project.
		/// </summary>
		/// <param name="projectId">The project id.</param>
		[OperationContract]
		Task<Guid> WrapUpManagedProject(Guid projectId);

		/// <summary>
		/// Archives a managed project.
		/// </summary>
		/// <param name="archiveParams">The archive params.</param>
		[OperationContract]
		Task<Guid> ArchiveManagedProject(ArchiveManagedProjectParams archiveParams);

		/// <summary>
		/// Deletes a managed project.
		/// </summary>
		/// <param name="projectId">The managed project id.</param>
		[OperationContract]
		Task<Guid> DeleteManagedProject(Guid projectId);

		/// <summary>
		/// Starts a background operation to export project's documents or selected customer portal files to a selected location.
		/// </summary>
		[OperationContract]
		Task<Guid> ExportManagedProject(ExportManagedProjectParams exportParams);

		/// <summary>
		/// Gets the overview client data.
		/// </summary>
		[OperationContract]
		Task <OverviewClientData> GetOverviewClientData(Guid projectId);

		/// <summary>
		/// Returns no result, unlike the project lifecycle operations, which return a Guid.
		/// </summary>
		[OperationContract]
		Task InvalidateProjectCache(Guid projectId);
	}
}
