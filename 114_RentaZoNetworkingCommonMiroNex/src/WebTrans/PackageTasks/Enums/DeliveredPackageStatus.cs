/*
 * Data contract enum of delivered package outcomes; members are serialized by name, so renaming
 * one changes the wire value.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums
{
    [DataContract]
    public enum DeliveredPackageStatus
    {
        [EnumMember]
        Delivered,
        [EnumMember]
        PartiallyDelivered,
        [EnumMember]
        FailedDelivery
    }
}
