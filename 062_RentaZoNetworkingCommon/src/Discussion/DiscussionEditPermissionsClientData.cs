using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionEditPermissionsClientData call returns.</summary>
    [Serializable]
    public class DiscussionEditPermissionsClientData
    {
        // Registered with the protobuf model under these names (167).
        public bool IsAdmin;
        public bool IsUpdater;
        public TopicPermissionSettings TopicPermissions;
        public List<RentaZo.Networking.Common.Security.UserInfo> Users;

    }
}
