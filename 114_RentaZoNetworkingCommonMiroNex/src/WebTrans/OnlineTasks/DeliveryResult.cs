/*
 * Answer to one delivery, pairing the identifier that was delivered with the user's remaining
 * ongoing and first-accept tasks, so a caller gets the updated task lists together with the
 * identifier they belong to.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Result of a document or division delivery.
    /// </summary>
    [DataContract]
    public class DeliveryResult
    {
        [DataMember]
        public DeliveryDocOrDivisionId DocOrDivisionId { get;  private set; }

        /// <summary>
        /// Remaining ongoing tasks.
        /// </summary>
        [DataMember]
        public OngoingTasksClientData OngoingTasks { get; private set; }

        public DeliveryResult(
            DeliveryDocOrDivisionId docOrDivisionId,
            OngoingTasksClientData ongoingTasks
        )
        {
            DocOrDivisionId = docOrDivisionId;
            OngoingTasks = ongoingTasks;
        }
    }
}
