using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionNewTopicClientData call returns.</summary>
    [Serializable]
    public class DiscussionNewTopicClientData
    {
        // Registered with the protobuf model under these names (167).
        public List<GenericForumOrPrimaryRelation> GenericForumOrPrimaryRelations;
        public List<RentaZo.Networking.Common.Security.UserInfo> Users;

    }
}
