/*
 * Read-only view of one server's discovery outcome, stored per address by
 * ServerDesktopApiDiscoverer and implemented by DiscoveredConnectionDetail.
 */
using System.Collections.Generic;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    public interface IDiscoveredConnectionDetail
    {
        int PortNumber { get; }

        IReadOnlyList<string> SupportedEndpoints { get; }

        IReadOnlyList<string> AnonymEndpoints { get; }

        bool UseAttributeBasedAnonymDetection { get; }
    }
}
