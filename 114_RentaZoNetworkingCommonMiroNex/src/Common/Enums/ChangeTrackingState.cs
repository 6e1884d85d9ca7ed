/*
 * Change tracking setting with plain Off and On states plus AlwaysOff and AlwaysOn variants,
 * serialized by name.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common.Enums
{
    [DataContract]
    public enum ChangeTrackingState
    {
        [EnumMember]
        Off,
        [EnumMember]
        On,
        [EnumMember]
        AlwaysOff,
        [EnumMember]
        AlwaysOn,
    }
}
