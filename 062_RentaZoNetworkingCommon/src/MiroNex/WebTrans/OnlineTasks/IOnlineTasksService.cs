/*
 * Defines a WCF contract for online tasks: it fetches ongoing and delivered task data, places a
 * first-accept bid, and queries or performs document delivery. Both delivery-state lookup and
 * delivery come in a single-item form and a batch form, which takes a parameter object and returns
 * an array.
 */
using RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IOnlineTasksService
	{
		[OperationContract]
		Task<OngoingTasksClientData> GetOngoingTasksClientData();

		[OperationContract]
		Task<DeliveredTasksClientData> GetDeliveredTasksClientData();

		[OperationContract]
		Task<TaskBidResult> BidFirstAcceptTaskWithResult(FirstAcceptTaskBid bid);
		
		[OperationContract]
		Task<DeliveryStateResult> GetDeliveryState(DeliveryDocOrDivisionId id);
		
		[OperationContract]
		Task<DeliveryStateResult[]> GetMultipleDeliveryStates(BatchDeliveryStatesParams deliveryStatesParams);

		[OperationContract]
		Task<DeliveryResult> DeliverDocument(DeliveryRequest request);
		
		[OperationContract]
		Task<DeliveryResult[]> DeliverMultipleDocuments(BatchDeliveryRequestParams request);
	}
}
