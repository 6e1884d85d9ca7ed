/*
 * Data contract enum with the same member names as DeliveryStatus, though serialized as a separate
 * contract type.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums
{
    [DataContract]
    public enum ServerDeliveryDocumentResult
    {
        [EnumMember]
        Accepted,
        [EnumMember]
        InvalidContent,
        [EnumMember]
        NoLongerAssigned,
        [EnumMember]
        RejectedPartialDelivery
    }
}
