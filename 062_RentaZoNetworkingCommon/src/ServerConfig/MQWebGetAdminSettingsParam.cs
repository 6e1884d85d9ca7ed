/*
 * Serializable parameter that carries one profile settings default key, fixed after construction.
 */
using System;

namespace RentaZo.Networking.Common.ServerConfig
{
    [Serializable]
    public class MQWebGetAdminSettingsParam
    {
        public readonly string ProfileSettingsDefaultKey;

        public MQWebGetAdminSettingsParam(string profileSettingsDefaultKey)
        {
            ProfileSettingsDefaultKey = profileSettingsDefaultKey;
        }
    }
}
