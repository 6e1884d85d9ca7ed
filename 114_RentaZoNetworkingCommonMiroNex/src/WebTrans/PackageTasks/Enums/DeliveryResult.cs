/*
 * Data contract enum with one success value and three failure reasons, each serialized by member
 * name.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums
{
    [DataContract]
    public enum DeliveryResult
    {
        [EnumMember]
        Success,
        [EnumMember]
        FailedInvalidPackage,
        [EnumMember]
        FailedWrongProject,
        [EnumMember]
        FailedPartialDelivery
    }
}
