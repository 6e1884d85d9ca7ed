using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionEditPermissionsClientData.</summary>
    [Serializable]
    public class DiscussionEditPermissionsParam
    {
        // Registered with the protobuf model under these names (167).
        public string TopicUniqueID;

    }
}
