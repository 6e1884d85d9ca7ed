/*
 * Describes how broadcast messages are cleaned up: a cleanup mode and an optional day count, both
 * fixed at construction.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast.Enum;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
    [DataContract]
    public class BroadcastConfiguration
    {
        [DataMember]
        public MessageCleanupMode MessageCleanupMode { get; private set; }

        [DataMember]
        public int? MessageCleanupDays { get; private set; }

        public BroadcastConfiguration(MessageCleanupMode messageCleanupMode, int? messageCleanupDays = null)
        {
            // A day count is required only for AfterDays: AfterDays with null throws
            // ArgumentNullException, while any other mode accepts null or a number and stores it
            // unchanged, and a given count is not range checked.
            if (messageCleanupMode == MessageCleanupMode.AfterDays && !messageCleanupDays.HasValue)
                throw new ArgumentNullException(nameof(messageCleanupDays));

            MessageCleanupMode = messageCleanupMode;
            MessageCleanupDays = messageCleanupDays;
        }
    }
}
