using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionEditTopicClientData call returns.</summary>
    [Serializable]
    public class DiscussionEditTopicClientData
    {
        // Registered with the protobuf model under these names (167).
        public bool HasTopic;
        public bool IsAdmin;
        public bool IsGuest;
        public bool IsUpdater;
        public List<NoteEntry> Notes;
        public string ProfileGlobalSettingsXml;
        public List<RentaZo.Networking.Common.Security.UserInfo> ProjectUsers;
        public List<RelationEntry> Relations;
        public string[] TBLanguages;
        public List<RentaZo.Networking.Common.Security.UserInfo> TBUsers;
        public TopicEntry Topic;
        public List<RentaZo.Networking.Common.Security.UserInfo> Users;

    }
}
