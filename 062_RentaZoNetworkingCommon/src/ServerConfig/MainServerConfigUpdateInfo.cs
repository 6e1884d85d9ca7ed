/*
 * Serializable subset of the MainServerConfig fields, without the default and applied addresses;
 * its secondary address and licensing type are optional when deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerConfig
{
    [Serializable]
    public class MainServerConfigUpdateInfo
    {
        public string ClientConnectAddress;

        [OptionalField]
        public string SecondaryClientConnectAddress;
        
        public string LogTraceLevel;
        public int MaxNumberOfTMHitsReturnedToClient;
        public bool EnableLSCLookup;

        [OptionalField]
        public ServerLicensingTypes LicensingType;
    }
}
