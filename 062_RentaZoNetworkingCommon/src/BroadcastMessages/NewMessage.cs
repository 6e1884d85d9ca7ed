using System;

namespace RentaZo.Networking.Common.BroadcastMessages
{
    /// <summary>A broadcast message to create: instant, or shown within a scheduled period.</summary>
    [Serializable]
    public class NewMessage
    {
        public string Text;
        public bool Instant;
        public DateTime ScheduledFrom;
        public DateTime ScheduledUntil;
        public bool DisplayOnExit;

        public NewMessage(string text)
        {
            Text = text;
            Instant = true;
        }

        public NewMessage(string text, DateTime scheduledFrom, DateTime scheduledUntil, bool displayOnExit)
        {
            Text = text;
            ScheduledFrom = scheduledFrom;
            ScheduledUntil = scheduledUntil;
            DisplayOnExit = displayOnExit;
        }
    }
}
