/*
 * Pairs one document task with the server's result for delivering it; the result has a public
 * setter while the task info is fixed, so the result can be filled in or replaced later.
 */
using RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class DeliveryDocumentTaskInfo
    {
        [DataMember]
        public DocumentTaskInfo DocumentTaskInfo { get; private set; }

        [DataMember]
        public ServerDeliveryDocumentResult Result { get;  set; }

        public DeliveryDocumentTaskInfo( DocumentTaskInfo documentTaskInfo, ServerDeliveryDocumentResult result)
        {
            DocumentTaskInfo = documentTaskInfo;
            Result = result;
        }
    }
}
