/*
 * Bundles a security config, a discussion config and a default profile-settings string into one
 * serializable object. The constructor stores its three arguments as given, with no null checks,
 * in readonly fields that cannot be reassigned after construction.
 */
using RentaZo.Networking.Common.Discussion;
using RentaZo.Networking.Common.ServerConfig;
using System;

namespace RentaZo.Networking.Common
{
    [Serializable]
    public class MQWebAdminSettingsClientData
    {
        public readonly SecurityConfig SecurityConfig;
        public readonly DiscussionConfig DiscussionConfig;
        public readonly string ProfileSettingsDefault;

        public MQWebAdminSettingsClientData(
            SecurityConfig securityConfig,
            DiscussionConfig discussionConfig,
            string profileSettingsDefault)
        {
            this.SecurityConfig = securityConfig;
            this.DiscussionConfig = discussionConfig;
            this.ProfileSettingsDefault = profileSettingsDefault;
        }
    }
}
