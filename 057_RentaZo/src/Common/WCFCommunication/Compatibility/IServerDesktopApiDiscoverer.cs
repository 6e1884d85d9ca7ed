/*
 * Per-address discovery cache used by DesktopApiConnector: FillHttpCapableApiList probes a server
 * and records the outcome, and the other members read that record by the raw address.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    public interface IServerDesktopApiDiscoverer
    {
        bool ContainsServerForDesktopApi(string serverAddress);

        bool IsEndpointSupportedByServer(string serverAddress, string contract);

        Task<bool> FillHttpCapableApiList(string serverAddress, Uri serverUri, IReadOnlyList<int> ports);

        int GetDiscoveredPort(string serverAddress);
    }
}
