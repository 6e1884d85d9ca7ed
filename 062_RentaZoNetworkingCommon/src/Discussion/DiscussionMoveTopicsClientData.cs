using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionMoveTopicsClientData call returns.</summary>
    [Serializable]
    public class DiscussionMoveTopicsClientData
    {
        // Registered with the protobuf model under these names (167).
        public List<ForumEntry> Forums;
        public List<TopicEntryShort> Topics;

    }
}
