using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionHomeClientData call returns.</summary>
    [Serializable]
    public class DiscussionHomeClientData : RentaZo.Termbase.Common.Server.ProfileSearchSettingsData
    {
        // Registered with the protobuf model under these names (167).
        public List<TopicFilterNameAndID> Filters;
        public string ProfileDiscussionSearchSettingsXml;
        public List<RentaZo.Networking.Common.Security.UserInfo> Users;

    }
}
