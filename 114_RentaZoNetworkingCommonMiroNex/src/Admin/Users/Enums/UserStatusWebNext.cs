/*
 * User status bits that can be combined, for example Active | Pending = 0x5; there is no zero
 * member, so the default value matches no name.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users.Enums
{
    [Flags]
    [DataContract]
    public enum UserStatusWebNext
    {
        [EnumMember]
        Active = 0x01,
        [EnumMember]
        Disabled = 0x02,
        [EnumMember]
        Pending = 0x4,
        [EnumMember]
        Deleted = 0x8,
        [EnumMember]
        Rejected = 0x10
    }
}
