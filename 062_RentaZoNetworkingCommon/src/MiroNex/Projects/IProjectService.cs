/*
 * Defines a WCF service contract for project operations, plus a data-contract enum of project
 * states. Every operation returns a Task, so both clients and implementations use task-based async
 * calls. The Start operations, WrapUpProject and ListAlerts return only a Guid, not result data.
 * RecycleProject, RestoreProject, DeleteArchiveProject, DismissAlerts and DismissAllAlerts return
 * no value.
 */
using RentaZo.Common;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
	/// <summary>
	/// WCF qualifies message and data element names with this namespace, so client and server must
	/// use the same string.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	[ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IProjectService>))]
	public interface IProjectService
	{
		/// <summary>
		/// Lists supported projects.
		/// </summary>
		[OperationContract]
		Task<ProjectListResult> ListProjectsAsync(ProjectListFilter filter);

		[OperationContract]
		Task<ProjectAlertInformation[]> GetAlertCountsForProjects(Guid[] projects);

		[OperationContract]
		Task<Guid> StartListProjectArchives();

		[OperationContract]
		Task<Guid> StartDeleteProject(DeleteProjectParams deleteParams);

		[OperationContract]
		Task<Guid> StartExportProject(ExportProjectParams exportParams);

		[OperationContract]
		Task<Guid> StartArchiveProject(ArchiveProjectParams archiveParams);

		[OperationContract]
		Task<Guid> StartRestoreArchiveProject(RestoreArchiveProjectParams restoreArchiveParams);

		[OperationContract]
		Task DeleteArchiveProject(DeleteArchiveProjectParams deleteArchiveParams);

		[OperationContract]
		Task<Guid> StartDownloadArchiveProject(DownloadArchiveProjectParams downloadParams);

		[OperationContract]
		Task<ProjectCounts> GetProjectCounts();
		
		[OperationContract]
		Task RecycleProject(RecycleProjectParams recycleParams);

		[OperationContract]
		Task RestoreProject(RestoreProjectParams restoreParams);

		[OperationContract]
		Task<Guid> WrapUpProject(WrapUpProjectParams wrapUpParams);

		[OperationContract]
		Task<Guid> StartListProjectAlerts(Guid projectGuid);

		[OperationContract]
		Task DismissAlerts(DismissAlertParams dismissAlertParams);

		[OperationContract]
		Task DismissAllAlerts(DismissAllAlertsParams dismissAllAlertsParams);

		/// <summary>
		/// Despite its name, this returns a Guid rather than a list of alerts.
		/// </summary>
		[OperationContract]
		Task<Guid> ListAlerts();

		[OperationContract]
		Task<Guid> StartDeliverExternalToCustomerPortal(DeliverExternalToCustomerPortalParams deliveryParams);
	}

	/// <summary>
	/// DataContractSerializer writes these values by member name, and a value added without
	/// EnumMember cannot be serialized.
	/// </summary>
	[DataContract]
	public enum ProjectType
	{
		[EnumMember]
		Active,
		[EnumMember]
		Recycled,
		[EnumMember]
		Archived,
	}
}
