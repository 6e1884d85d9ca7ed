/*
 * One delivery order in a batch: which document or division to deliver, plus two switches, whether
 * to return documents to the previous actor and whether to check first that the document can be
 * delivered.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    [DataContract]
    public class DeliveryRequest
    {
        [DataMember]
        public DeliveryDocOrDivisionId DocOrDivisionId { get; private set; }
        [DataMember]
        public bool ReturnDocsToPreviousActor { get;  private set; }
        [DataMember]
        public bool CheckDocCanBeDelivered { get;  private set; }

        public DeliveryRequest(
            DeliveryDocOrDivisionId docOrDivisionId,
            bool returnDocsToPreviousActor,
            bool checkDocCanBeDelivered
        )
        { 
            DocOrDivisionId = docOrDivisionId;
            ReturnDocsToPreviousActor = returnDocsToPreviousActor;
            CheckDocCanBeDelivered = checkDocCanBeDelivered;
        }
    }
}
