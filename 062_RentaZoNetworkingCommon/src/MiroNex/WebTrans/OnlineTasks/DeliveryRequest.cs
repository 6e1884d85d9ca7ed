/*
 * Request sent to the server for delivering a document or division, holding its identifier and two
 * flags that the constructor stores unchanged and unchecked.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// DataContract passed to the server by the delivery client.
    /// </summary>
    [DataContract]
    public class DeliveryRequest
    {
        /// <summary>
        /// The same identifier type is echoed back in DeliveryResult and DeliveryStateResult.
        /// </summary>
        [DataMember]
        public readonly DeliveryDocOrDivisionId DocOrDivisionId;
        [DataMember]
        public readonly Boolean ReturnDocsToPreviousActor;
        [DataMember]
        public readonly Boolean CheckDocCanBeDelivered;

        public DeliveryRequest(DeliveryDocOrDivisionId docOrDivisionId, Boolean returnDocsToPreviousActor, Boolean checkDocCanBeDelivered)
        {
            DocOrDivisionId = docOrDivisionId;
            ReturnDocsToPreviousActor = returnDocsToPreviousActor;
            CheckDocCanBeDelivered = checkDocCanBeDelivered;
        }
    }
}
