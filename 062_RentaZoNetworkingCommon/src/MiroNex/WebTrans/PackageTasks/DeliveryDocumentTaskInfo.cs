/*
 * Pairs a document task's details with its server delivery result. Result is not readonly, so it
 * can be set after construction, while DocumentTaskInfo stays fixed.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class DeliveryDocumentTaskInfo
	{
		[DataMember]
		public readonly DocumentTaskInfo DocumentTaskInfo;

		[DataMember]
		public ServerDeliveryDocumentResult Result;
		
		public DeliveryDocumentTaskInfo(DocumentTaskInfo documentTaskInfo, ServerDeliveryDocumentResult result)
		{
			this.DocumentTaskInfo = documentTaskInfo;
			this.Result = result;
		}
	}
}
