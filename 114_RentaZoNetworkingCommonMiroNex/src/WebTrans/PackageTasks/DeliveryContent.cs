/*
 * Lists, for one package delivery, each document task together with its server-side delivery
 * result.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class DeliveryContent
    {
        [DataMember]
        public DeliveryDocumentTaskInfo[] Tasks { get; private set; }

        public DeliveryContent(DeliveryDocumentTaskInfo[] tasks)
        {
            Tasks = tasks;
        }
    }
}
