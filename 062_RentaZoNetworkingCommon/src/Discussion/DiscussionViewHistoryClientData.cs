using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionViewHistoryClientData call returns.</summary>
    [Serializable]
    public class DiscussionViewHistoryClientData
    {
        // Registered with the protobuf model under these names (167).
        public List<HistoryEntry> History;
        public bool IsAdmin;
        public bool IsUpdater;

    }
}
