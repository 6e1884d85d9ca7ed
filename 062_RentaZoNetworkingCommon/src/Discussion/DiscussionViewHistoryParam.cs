using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionViewHistoryClientData.</summary>
    [Serializable]
    public class DiscussionViewHistoryParam
    {
        // Registered with the protobuf model under these names (167).
        public string TopicUniqueID;

    }
}
