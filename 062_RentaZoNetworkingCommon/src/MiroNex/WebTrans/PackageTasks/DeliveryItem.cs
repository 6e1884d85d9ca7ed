/*
 * Reports one document's delivery state by Guid, name and target language, and is listed in
 * DeliveryResponse. All four fields are public and writable, so they can change after the
 * constructor sets them.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class DeliveryItem
	{
		[DataMember]
		public Guid DocumentId;

		[DataMember]
		public string DocumentName;

		[DataMember]
		public string TargetLanguage;

		[DataMember]
		public DeliveryStatus DeliveryStatus;

		public DeliveryItem(Guid documentId, string documentName, string targetLanguage, DeliveryStatus deliveryStatus)
		{
			DocumentId = documentId;
			DocumentName = documentName;
			TargetLanguage = targetLanguage;
			DeliveryStatus = deliveryStatus;
		}
	}
}
