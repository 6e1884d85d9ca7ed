/*
 * Pairs a success flag with an OngoingTask; the constructor overwrites the null initializer with
 * whatever is passed, null included.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    [DataContract]
    public class TaskBidResult
    {
        [DataMember]
        public readonly Boolean Success;
        [DataMember]
        public readonly OngoingTask BiddedTask = null;

        public TaskBidResult(Boolean success, OngoingTask biddedTask)
        {
            Success = success;
            BiddedTask = biddedTask;
        }
    }
}
