/*
 * Serializable bundle of admin settings: a SecurityConfig, a DiscussionConfig, and one profile
 * settings default stored as a string under its key.
 */
using System;

namespace RentaZo.Networking.Common.ServerConfig
{
    [Serializable]
    public class MQWebSetAdminSettingsParam
    {
        public readonly SecurityConfig SecurityConfig;
        public readonly Discussion.DiscussionConfig DiscussionConfig;
        public readonly string ProfileSettingsDefault;
        public readonly string ProfileSettingsDefaultKey;

        /// <summary>
        /// The constructor takes the key before the value, the reverse of the field order, so
        /// callers must pass arguments in this parameter order.
        /// </summary>
        public MQWebSetAdminSettingsParam(
            SecurityConfig securityConfig,
            Discussion.DiscussionConfig discussionConfig,
            string profileSettingsDefaultKey,
            string profileSettingsDefault)
        {
            SecurityConfig = securityConfig;
            DiscussionConfig = discussionConfig;
            ProfileSettingsDefaultKey = profileSettingsDefaultKey;
            ProfileSettingsDefault = profileSettingsDefault;
        }
    }
}
