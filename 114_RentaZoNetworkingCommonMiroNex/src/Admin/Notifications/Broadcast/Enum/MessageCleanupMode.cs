/*
 * Choices for removing broadcast messages; serialized by member name, so renaming a member changes
 * what is sent.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast.Enum
{
    [DataContract]
    public enum MessageCleanupMode
    {
        [EnumMember]
        Immediately,
        [EnumMember]
        AfterDays,
        [EnumMember]
        Never
    }
}
