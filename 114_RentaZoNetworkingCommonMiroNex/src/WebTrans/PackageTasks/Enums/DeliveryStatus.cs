/*
 * Data contract enum with the same member names as ServerDeliveryDocumentResult, but it is a
 * separate contract type.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums
{
    [DataContract]
    public enum DeliveryStatus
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
