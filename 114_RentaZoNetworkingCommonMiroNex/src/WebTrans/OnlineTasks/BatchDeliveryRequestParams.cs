/*
 * Wraps an array of DeliveryRequest items so several deliveries travel as one DataContract request
 * body.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    [DataContract]
    public class BatchDeliveryRequestParams
    {
        [DataMember]
        public DeliveryRequest[] Request { get; private set; }

        public BatchDeliveryRequestParams(DeliveryRequest[] request)
        {
            Request = request;
        }
    }
}
