using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionHomeClientData.</summary>
    [Serializable]
    public class DiscussionHomeParam : RentaZo.Termbase.Common.Server.ProfileSearchSettingsData
    {
        // Registered with the protobuf model under these names (167).
        public bool ExcludeProfileDiscussionSearchSettings;
        public bool ExcludeUsers;

    }
}
