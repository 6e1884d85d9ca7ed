/*
 * Wraps the array of per-document delivery entries that a DeliveryTask holds as its content.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class DeliveryContent
	{
		[DataMember]
		public readonly DeliveryDocumentTaskInfo[] Tasks;

		public DeliveryContent(DeliveryDocumentTaskInfo[] tasks)
		{
			Tasks = tasks;
		}
	}
}
