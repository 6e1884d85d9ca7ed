/*
 * Answers a delivery with an overall result plus an array of DeliveryItem entries, both fixed by
 * the constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class DeliveryResponse
	{
		[DataMember]
		public readonly DeliveryItem[] Documents;

		[DataMember]
		public readonly DeliveryResult Result;

		public DeliveryResponse(DeliveryItem[] documents, DeliveryResult result)
		{
			Documents = documents;
			Result = result;
		}
	}
}
