/*
 * Change-tracking states 0 to 3; MiroNexNextConfiguration carries one as its ChangeTrackingState
 * field.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public enum ChangeTrackingState
    {
        [EnumMember]
        Off = 0,

        [EnumMember]
        On = 1,

        [EnumMember]
        AlwaysOff = 2,

        [EnumMember]
        AlwaysOn = 3
    }
}
