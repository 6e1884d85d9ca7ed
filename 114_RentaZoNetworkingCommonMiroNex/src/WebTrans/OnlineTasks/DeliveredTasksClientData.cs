/*
 * Carries the delivered tasks sent to the client; its public setter lets the array be replaced
 * after construction.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    [DataContract]
    public class DeliveredTasksClientData
    {
        [DataMember]
        public DeliveredTask[] DeliveredTasks { get; set; }
        public DeliveredTasksClientData(DeliveredTask[] deliveredTasks)
        {
            DeliveredTasks = deliveredTasks;
        }
    }
}
