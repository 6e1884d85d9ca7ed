/*
 * Carries the values for creating a broadcast message, with the same members as
 * EditBroadcastMessageParams.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
    [DataContract]
    public class NewBroadcastMessage
    {
        [DataMember]
        public string Text { get; private set; }

        [DataMember]
        public bool Instant { get; private set; }

        [DataMember]
        public DateTime? ScheduledFrom { get; private set; }

        [DataMember]
        public DateTime? ScheduledUntil { get; private set; }

        [DataMember]
        public bool DisplayOnExit { get; private set; }

        public NewBroadcastMessage(
            string text,
            bool instant,
            DateTime? scheduledFrom,
            DateTime? scheduledUntil,
            bool displayOnExit)
        {
            Text = text;
            Instant = instant;
            // Converts the schedule values to UTC, and null stays null through the conditional
            // access. ToUniversalTime treats Local and Unspecified values as local time and
            // returns Utc values unchanged, so a value already in UTC is not shifted again.
            ScheduledFrom = scheduledFrom?.ToUniversalTime();
            ScheduledUntil = scheduledUntil?.ToUniversalTime();
            DisplayOnExit = displayOnExit;
        }
    }
}
