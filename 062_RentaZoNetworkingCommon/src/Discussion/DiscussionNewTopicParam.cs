using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionNewTopicClientData.</summary>
    [Serializable]
    public class DiscussionNewTopicParam
    {
        // Registered with the protobuf model under these names (167).
        public bool ExlcudeUsers;
        public string Keyword;

    }
}
