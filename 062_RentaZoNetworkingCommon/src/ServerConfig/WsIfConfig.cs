using System;

namespace RentaZo.Networking.Common.ServerConfig
{
    /// <summary>The server's web service API settings: on/off, address, certificate, IP filter and API keys.</summary>
    [Serializable]
    public class WsIfConfig
    {
        public bool Enabled;
        public string CertificateThumbprint;
        public IpFilterConfig IpFilterConfig;
        public string BaseAddress;
        public bool AdvancedFaultHandling;
        public ApiKeyConfig ApiKeyConfig;
    }
}
