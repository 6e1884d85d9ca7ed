/*
 * Five status flags carried by each OngoingTask as TaskStatuses; nothing checks that they exclude
 * one another, so any combination, all true or all false included, can be sent.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    [DataContract]
    public class OnlineTaskStatuses
    {
        [DataMember]
        public readonly bool IsStatusMissedDeadline;
        [DataMember]
        public readonly bool IsStatusDelivered;
        [DataMember]
        public readonly bool IsStatusUpcoming;
        [DataMember]
        public readonly bool IsStatusInProgress;
        [DataMember]
        public readonly bool IsStatusNotInWorkflowOfUser;

        /// <summary>
        /// Five bool parameters in a row: a swapped argument still compiles, so callers must match
        /// this order.
        /// </summary>
        public OnlineTaskStatuses(bool isStatusMissedDeadline, bool isStatusDelivered, bool isStatusUpcoming, bool isStatusInProgress, bool isStatusNotInWorkflowOfUser)
        {
            IsStatusMissedDeadline = isStatusMissedDeadline;
            IsStatusDelivered = isStatusDelivered;
            IsStatusUpcoming = isStatusUpcoming;
            IsStatusInProgress = isStatusInProgress;
            IsStatusNotInWorkflowOfUser = isStatusNotInWorkflowOfUser;
        }
    }
}
