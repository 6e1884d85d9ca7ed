/*
 * Pairs a document or division identifier with an OngoingTasksClientData holding ongoing and
 * first-accept task arrays; both fields are set only in the constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    [DataContract]
    public class DeliveryResult
    {
        [DataMember]
        public readonly DeliveryDocOrDivisionId DocOrDivisionId;
        [DataMember]
        public readonly OngoingTasksClientData OngoingTasks;

        public DeliveryResult(DeliveryDocOrDivisionId docOrDivisionId, OngoingTasksClientData ongoingTasks)
        {
            this.DocOrDivisionId = docOrDivisionId;
            this.OngoingTasks = ongoingTasks;
        }
    }
}
