using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Stores the result of wether if the bidding on the FirstAccept task was succesful. 
    /// </summary>
    [DataContract]
    public class TaskBidResult
    {
        [DataMember]
        public bool Success { get; private set; }
        /// <summary>
        /// The task the provider bid on, returned as an ongoing task.
        /// </summary>
        [DataMember]
        public OngoingTask BiddedTask { get; private set; }
        public TaskBidResult(bool success, OngoingTask biddedTask)
        {
            Success = success;
            BiddedTask = biddedTask;
        }
    }
}
