/*
 * Groups the ongoing and first-accept task arrays sent to the client; DeliveryResult embeds it.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    [DataContract]
    public class OngoingTasksClientData
    {
        /// <summary>
        /// Settable properties, unlike the readonly fields elsewhere, so either array can be
        /// replaced after construction.
        /// </summary>
        [DataMember]
        public OngoingTask[] OngoingTasks { get; set; }
        [DataMember]
        public FirstAcceptTask[] FirstAcceptTasks { get; set; }

        public OngoingTasksClientData(OngoingTask[] ongoingTasks, FirstAcceptTask[] firstAcceptTasks)
        {
            this.OngoingTasks = ongoingTasks;
            this.FirstAcceptTasks = firstAcceptTasks;
        }
    }
}
