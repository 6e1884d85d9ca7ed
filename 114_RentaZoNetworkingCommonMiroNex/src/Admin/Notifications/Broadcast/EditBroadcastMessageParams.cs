/*
 * Carries the values for changing a broadcast message: text, instant flag, optional schedule
 * window and display-on-exit flag; it holds no message id.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
    [DataContract]
    public class EditBroadcastMessageParams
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

        /// <summary>
        /// Unlike NewBroadcastMessage, this constructor keeps the schedule values exactly as
        /// passed, including their DateTime kind.
        /// </summary>
        public EditBroadcastMessageParams(
            string text,
            bool instant,
            DateTime? scheduledFrom,
            DateTime? scheduledUntil,
			bool displayOnExit)
        {
            Text = text;
            Instant = instant;
            ScheduledFrom = scheduledFrom;
            ScheduledUntil = scheduledUntil;
            DisplayOnExit = displayOnExit;
        }
    }
}
