/*
 * Known error kinds sent by name; InvalidCurrentPassword is the single member.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common.Enums
{
    [DataContract]
    public enum MiroNexKnownErrorType
    {
        [EnumMember]
        InvalidCurrentPassword
    }
}
