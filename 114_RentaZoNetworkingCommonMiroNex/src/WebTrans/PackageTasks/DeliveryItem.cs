/*
 * Flat, mutable record of one document in a delivery response: id, name, target language and
 * delivery status. Every property has a public setter, unlike most types here, so a response can
 * be built or adjusted field by field after construction.
 */
using RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class DeliveryItem
    {
        [DataMember]
        public Guid DocumentId { get; set; }
        [DataMember]
        public string DocumentName { get; set; }
        [DataMember]
        public string TargetLanguage { get; set; }
        [DataMember]
        public DeliveryStatus DeliveryStatus { get; set; }
        
        public DeliveryItem(Guid documentId, string documentName, string targetLanguage, DeliveryStatus deliveryStatus)
        {
            DocumentId = documentId;
            DocumentName = documentName;
            TargetLanguage = targetLanguage;
            DeliveryStatus = deliveryStatus;
        }
    }
}
