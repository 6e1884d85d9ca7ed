/*
 * Records one delivery made for a package: its integer id, a sequence number, the delivery time,
 * the resulting status and the delivered document tasks in Content. ProjectPackageTask keeps these
 * in its Deliveries list.
 */
using RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    /// <summary>
    /// Delivery Task for a Package.
    /// </summary>
    [DataContract]
    public class DeliveryTask
    {
        [DataMember]
        public int DeliveryId { get; private set; }
        [DataMember]
        public int SequenceNumber { get; private set; }
        /// <summary>
        /// Not nullable here, unlike DeliveredTask.DeliveredAt, so every delivery carries a time.
        /// </summary>
        [DataMember]
        public DateTime DeliveredAt { get; private set; }
        [DataMember]
        public DeliveredPackageStatus Status { get; private set; }
        [DataMember]
        public DeliveryContent Content { get; private set; }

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
