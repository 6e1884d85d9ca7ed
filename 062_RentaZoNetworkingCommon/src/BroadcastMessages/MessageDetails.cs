using System;

namespace RentaZo.Networking.Common.BroadcastMessages
{
    /// <summary>A broadcast message as the server lists it for management.</summary>
    [Serializable]
    public class MessageDetails
    {
        public int MessageId;
        public string Text;
        public DateTime Created;
        public bool Instant;
        public DateTime ScheduledFrom;
        public DateTime ScheduledUntil;
        public bool DisplayOnExit;
    }
}
