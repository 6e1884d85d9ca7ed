/*
 * Sent to the client as two separate lists, the tasks already in the user's hands and the
 * first-accept tasks open for bidding; both setters are public and both arrays are stored as
 * given.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Contains data about the ongoing tasks.
    /// </summary>
    [DataContract]
    public class OngoingTasksClientData
    {
        [DataMember]
        public OngoingTask[] OngoingTasks { get; set; }
        [DataMember]
        public FirstAcceptTask[] FirstAcceptTasks { get; set; }
        public OngoingTasksClientData(OngoingTask[] ongoingTasks, FirstAcceptTask[] firstAcceptTasks)
        {
            OngoingTasks = ongoingTasks;
            FirstAcceptTasks = firstAcceptTasks;
        }
    }
}
