/*
 * Answer to a package delivery: the per-document items plus an overall Result. The OnlineTasks
 * namespace is not imported here, so Result is not the OnlineTasks DeliveryResult class but
 * another type of that name.
 */
using RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class DeliveryResponse
    {
        [DataMember]
        public DeliveryItem[] Documents { get; private set; }

        [DataMember]
        public DeliveryResult Result { get; private set; }

        public DeliveryResponse(DeliveryItem[] documents, DeliveryResult result)
        {
            Documents = documents;
            Result = result;
        }
    }
}
