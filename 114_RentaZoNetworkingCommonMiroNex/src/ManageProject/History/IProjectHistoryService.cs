using System;
using System.Threading.Tasks;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.History
{
	/// <summary>
	/// Lacks a namespace in its ServiceContract, unlike the discussion, file, license and report
	/// contracts.
	/// </summary>
	[ServiceContract]
	public interface IProjectHistoryService
	{
		/// <summary>
		/// Retrieves the project document history of a project.
		/// </summary>
		[OperationContract]
		Task<Guid> GetDocumentHistoryAsync(LoadHistoryParams loadHistoryParams);

		/// <summary>
		/// Retrieves the document history filter options of a project.
		/// </summary>
		[OperationContract]
		Task<LoadHistoryFilterOptions> GetDocumentHistoryFilterOptionsAsync(Guid projectGuid);

		/// <summary>
		/// Retrieves the notification history of a project.
		/// </summary>
		[OperationContract]
		Task<Guid> GetNotificationHistoryAsync(LoadNotificationParams loadNotificationParams);

		/// <summary>
		/// Deletes the notification history data.
		/// </summary>
		[OperationContract]
		Task DeleteNotificationHistory(Guid projectGuid);
	}
}
