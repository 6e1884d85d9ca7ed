using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Statuses of the task.
    /// </summary>
    [DataContract]
    public class OnlineTaskStatuses
    {
        /// <summary>
        /// True, if the task was in progress and the deadline expired.
        /// </summary>
        [DataMember]
        public bool IsStatusMissedDeadline { get; private set; }
        
        /// <summary>
        /// True, if the task has the Delivered status.
        /// </summary>
        [DataMember]
        public bool IsStatusDelivered { get; private set; }
        
        /// <summary>
        /// True, if the user did not start to work on it already, but he is allowed to download it.
        /// </summary>
        [DataMember]
        public bool IsStatusUpcoming { get; private set; }
        
        /// <summary>
        /// True, if the user started to work on it.
        /// </summary>
        [DataMember]
        public bool IsStatusInProgress { get; private set; }

        /// <summary>
        /// True, if the task is not a part of the Workflow map of the user.
        /// </summary>
        [DataMember]
        public bool IsStatusNotInWorkflowOfUser { get; private set; }

        /// <summary>
        /// The flags are separate booleans, so more than one can be true at once; no check keeps
        /// them exclusive.
        /// </summary>
        public OnlineTaskStatuses(
          bool isStatusMissedDeadline,
          bool isStatusDelivered,
          bool isStatusUpcoming,
          bool isStatusInProgress,
          bool isStatusNotInWorkflowOfUser
        )
        {
            IsStatusMissedDeadline = isStatusMissedDeadline;
            IsStatusDelivered = isStatusDelivered;
            IsStatusUpcoming = isStatusUpcoming;
            IsStatusInProgress = isStatusInProgress;
            IsStatusNotInWorkflowOfUser = isStatusNotInWorkflowOfUser;
        }
    }
}
