using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionAssignTopicsClientData call returns.</summary>
    [Serializable]
    public class DiscussionAssignTopicsClientData
    {
        // Registered with the protobuf model under these names (167).
        public List<TopicEntryShort> Topics;
        public List<RentaZo.Networking.Common.Security.UserInfo> Users;

    }
}
