/*
 * Describes a stored broadcast message: id, text, creation time, an instant flag, an optional
 * schedule window and a display-on-exit flag. All values are set once by the constructor and
 * exposed through private setters.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
    [DataContract]
    public class BroadcastMessageDetails
    {
        [DataMember]
        public int MessageId { get; private set; }

        [DataMember]
        public string Text { get; private set; }

        [DataMember]
        public DateTime Created { get; private set; }

        [DataMember]
        public bool Instant { get; private set; }

        [DataMember]
        public DateTime? ScheduledFrom { get; private set; }

        [DataMember]
        public DateTime? ScheduledUntil { get; private set; }

        [DataMember]
		public bool DisplayOnExit { get; private set; }

        /// <summary>
        /// The dates are stored as given, with no change to their DateTime kind, and nothing checks
        /// that Instant and the schedule agree or that ScheduledFrom comes before ScheduledUntil.
        /// </summary>
        public BroadcastMessageDetails(
            int messageId,
            string text,
            DateTime created,
            bool instant,
            DateTime? scheduledFrom,
            DateTime? scheduledUntil,
			bool displayOnExit)
        {
            MessageId = messageId;
            Text = text;
            Created = created;
            Instant = instant;
            ScheduledFrom = scheduledFrom;
            ScheduledUntil = scheduledUntil;
            DisplayOnExit = displayOnExit;
        }
    }
}
