/*
 * Serializable main server settings with no constructor logic; every field starts at its type
 * default.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerConfig
{
    [Serializable]
    public class MainServerConfig
    {
        public string ClientConnectAddress;
        public string DefaultClientConnectAddress;
        public string LogTraceLevel;
        public string ClientConnectAddressApplied;
        public int MaxNumberOfTMHitsReturnedToClient;
        public bool EnableLSCLookup;

        /// <summary>
        /// The last three fields are optional on deserialization, so data that lacks them leaves
        /// them null or at the enum's zero value.
        /// </summary>
        [OptionalField]
        public string SecondaryClientConnectAddress;
        [OptionalField]
        public string SecondaryClientConnectAddressApplied;

        [OptionalField]
        public ServerLicensingTypes LicensingType;
    }
}
