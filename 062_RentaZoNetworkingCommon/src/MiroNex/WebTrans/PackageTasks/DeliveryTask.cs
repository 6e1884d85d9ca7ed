/*
 * Records one delivery of a package: its integer id, sequence number, time, status and delivered
 * content. ProjectPackageTask collects these in its Deliveries list, and every field is readonly
 * and set only by the constructor.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class DeliveryTask
	{
		[DataMember]
		public readonly int DeliveryId;

		[DataMember]
		public readonly int SequenceNumber;

		[DataMember]
		public readonly DateTime DeliveredAt;

		[DataMember]
		public readonly DeliveredPackageStatus Status;

		[DataMember]
		public readonly DeliveryContent Content;

		public DeliveryTask(int deliveryId, int sequenceNumber, DateTime deliveredAt, DeliveredPackageStatus status, DeliveryContent content)
		{
			DeliveryId = deliveryId;
			SequenceNumber = sequenceNumber;
			DeliveredAt = deliveredAt;
			Status = status;
			Content = content;
		}
	}
}
