using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
    /// <summary>
    /// Values are serialized by EnumMember name, but AfterDays = 1 and Never = 2 are implicit, so
    /// inserting a member would shift stored numeric values.
    /// </summary>
    [DataContract]
    public enum MessageCleanupMode
    {
        /// <summary>
        /// Cleans up old messages immediately
        /// </summary>
        [EnumMember]
        Immediately = 0,

        /// <summary>
        /// Cleans up messages after an amount of days
        /// </summary>
        [EnumMember]
        AfterDays,

        /// <summary>
        /// Never cleans up old messages
        /// </summary>
        [EnumMember]
        Never
    }
}
