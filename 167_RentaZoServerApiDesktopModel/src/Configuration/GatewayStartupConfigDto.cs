/*
 * Plain data holders describe how a gateway starts: where it connects, which contracts it enables
 * and which endpoints it opens. Each endpoint carries a protocol, an address, IP filtering and a
 * certificate thumbprint.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Server.Api.Desktop.Model.Configuration
{
    public class EndpointDto
    {
        public string Protocol { get; init; }
        public string BaseAddress { get; init; }
        /// <summary>
        /// An endpoint counts as enabled unless an initializer sets this to false.
        /// </summary>
        public bool Enabled { get; init; } = true;
        public bool IpFilteringEnabled { get; init; }
        /// <summary>
        /// Starts as an empty list, so reading it needs no null check unless an initializer assigns
        /// null.
        /// </summary>
        public List<string> IpFilterAddressesIncluded { get; init; } = new List<string>();
        public string CertificateThumbprint { get; init; }
    }

    public class GatewayStartupConfigDto
    {
        public string ServerApiConnectionAddress { get; set; } = string.Empty;
        public string AppSettingsDirectory { get; set; } = string.Empty;
        public string InstanceConnectName { get; set; }
        /// <summary>
        /// Computed and without a setter, so it reads true for every instance.
        /// </summary>
        public bool IsTcpPortSharingEnabledInGateway => true;
        /// <summary>
        /// Defaults to an empty array rather than null.
        /// </summary>
        public IEnumerable<EndpointDto> Endpoints { get; set; } = Array.Empty<EndpointDto>();
        public IEnumerable<string> EnabledContractList { get; set; } = Array.Empty<string>();
        public int ParentProcessId { get; set; }
        public bool UseJsonClient { get; set; }
    }
}
