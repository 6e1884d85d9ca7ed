using System;

namespace RentaZo.Networking.Common.BroadcastMessages
{
    /// <summary>How long the server keeps broadcast messages: days, 0 or -1 as the admin page sets them.</summary>
    [Serializable]
    public class BroadcastSettings
    {
        public int MessageCleanupDays;

        public BroadcastSettings(int messageCleanupDays)
        {
            MessageCleanupDays = messageCleanupDays;
        }
    }
}
