/*
 * Online task contract for reading ongoing and delivered task data, bidding on first-accept tasks,
 * and checking and performing deliveries, either one at a time or in batches.
 */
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
		/// <summary>
		/// The batch form wraps its ids in a params object and returns an array, where
		/// GetDeliveryState takes one id and returns one result.
		/// </summary>
		[OperationContract]
		Task<DeliveryStateResult[]> GetMultipleDeliveryStates(BatchDeliveryStatesParams deliveryStatesParams);
		[OperationContract]
		Task<DeliveryResult> DeliverDocument(DeliveryRequest request);
		[OperationContract]
		Task<DeliveryResult[]> DeliverMultipleDocuments(BatchDeliveryRequestParams request);
	}
}
