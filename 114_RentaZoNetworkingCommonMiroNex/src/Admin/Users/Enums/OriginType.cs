/*
 * Where a user account comes from, serialized by name. Authentication.Enums declares a separate
 * enum with the same members and order.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users.Enums
{
    [DataContract]
    public enum OriginType
    {
        [EnumMember]
        Local,
        [EnumMember]
        AD,
        [EnumMember]
        SAM,
        [EnumMember]
        LT,
        [EnumMember]
        Desktop,
        [EnumMember]
        Oidc
    }
}
