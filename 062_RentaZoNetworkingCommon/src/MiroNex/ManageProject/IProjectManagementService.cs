using RentaZo.Networking.Common.MiroNex.ManageProject.Common;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using RentaZo.Networking.Common.MiroNex.ManageProject.Overview;
using RentaZo.Networking.Common.MiroNex.ManageProject.History;
using RentaZo.Networking.Common.MiroNex.ManageProject.Resources;
using RentaZo.Networking.Common.MiroNex.ManageProject.People;
using RentaZo.Networking.Common.MiroNex.ManageProject.Reports;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings;

namespace RentaZo.Networking.Common.MiroNex.ManageProject
{
	/// <summary>
	/// WCF interface for the Manage Project menus.
	/// </summary>
	[ServiceContract]
	public interface IProjectManagementService : IProjectHistoryService, IProjectResourcesService, IProjectPeopleService,
		IProjectReportService, IProjectTranslationService, IProjectSettingsService
	{
		/// <summary>
		/// Get the header for the specified project.
		/// </summary>
		[ OperationContract ]
		Task< ProjectHeader > GetProjectHeader( Guid projectId );

		/// <summary>
		/// Launch a managed project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> LaunchManagedProject( Guid projectId );

		/// <summary>
		/// Wrap up a managed project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> WrapUpManagedProject( Guid projectId );

		/// <summary>
		/// Archive a managed project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> ArchiveManagedProject( ArchiveManagedProjectParams archiveParams );

		/// <summary>
		/// Delete a managed project by id, removing it from the database.
		/// </summary>
		[ OperationContract ]
		Task<Guid> DeleteManagedProject( Guid projectId );

		/// <summary>
		/// Exports a managed project to an XLIFF package file.
		/// </summary>
		[ OperationContract ]
		Task<Guid> ExportManagedProject( ExportManagedProjectParams exportParams );

		/// <summary>
		/// Get data for the overview client.
		/// </summary>
		[ OperationContract ]
		Task< OverviewClientData > GetOverviewClientData( Guid projectId );

		/// <summary>
		/// Invalidates the project cache on the server for a given project id.
		/// </summary>
		[ OperationContract ]
		Task InvalidateProjectCache( Guid projectId );
	}
}
