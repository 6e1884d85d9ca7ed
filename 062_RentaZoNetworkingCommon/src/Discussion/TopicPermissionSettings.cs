using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Who may reach a topic.</summary>
    [Serializable]
    public class TopicPermissionSettings
    {
        // Registered with the protobuf model under these names (167).
        public TopicPermissionType PermissionType { get; set; }

        // Registered with the protobuf model under these names (167).
        public List<string> PermissionList { get; set; }

    }
}
