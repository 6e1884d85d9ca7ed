using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionEditTopicClientData.</summary>
    [Serializable]
    public class DiscussionEditTopicParam
    {
        // Registered with the protobuf model under these names (167).
        public bool ExcludeNotes;
        public bool ExcludeRelations;
        public bool ExcludeUsers;
        public int GlobalProfileSettingsKey;
        public string TopicUniqueID;

    }
}
