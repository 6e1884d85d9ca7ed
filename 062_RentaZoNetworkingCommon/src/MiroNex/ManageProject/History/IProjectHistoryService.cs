using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.History
{
	/// <summary>
	/// WCF interface for history of a managed project.
	/// </summary>
	[ ServiceContract ]
	public interface IProjectHistoryService
	{
		/// <summary>
		/// Begin creating managed project's document history to XML.
		/// </summary>
		[ OperationContract ]
		Task<Guid> GetDocumentHistoryAsync( Guid projectGuid );

		/// <summary>
		/// Begin creating managed project's notifications history to XML.
		/// </summary>
		[ OperationContract ]
		Task<Guid> GetNotificationHistoryAsync( Guid projectGuid );

		/// <summary>
		/// Clear managed project's notifications history.
		/// </summary>
		[ OperationContract ]
		Task ClearNotificationHistory( Guid projectGuid );
	}
}
