/*
 * Shape of the discovery reply read by ServerDesktopApiDiscoverer; the lists start empty and the
 * flag starts false.
 */
using System.Collections.Generic;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    public record DiscoveryResultDto
    {
        public List<string> AvailableEndpoints { get; init; } = new List<string>();

        public List<string> AnonymEndpoints { get; init; } = new List<string>();

        public bool UseAttributeBasedAnonymDetection { get; init; } = false;
    }
}
