/*
 * Holds what one successful port probe learned about a server: the port, the endpoints a client
 * may use and the endpoints the server lists as anonym. The supported list is the server's list of
 * available endpoints, filtered by the rule in FilterEndpointsByServerResponse. A null discovery
 * result gives empty lists and a false flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    internal class DiscoveredConnectionDetail : IDiscoveredConnectionDetail
    {
        /// <summary>
        /// Removed from the supported list only when the server reports anonym endpoints but does
        /// not report attribute-based detection.
        /// </summary>
        private static readonly string[] TMS122ExcludedEndpoints = new string[2] { "IServerCALManager", "IRentaZoServerCALManager" };

	    public DiscoveredConnectionDetail(
            int portNumber,
            DiscoveryResultDto? discoveryResult)
	    {
		    this.PortNumber = portNumber;
		    this.SupportedEndpoints = FilterEndpointsByServerResponse(discoveryResult);
		    // Falls back to an empty list when either the result or its list is null, and is never
		    // filtered.
		    this.AnonymEndpoints = discoveryResult?.AnonymEndpoints ?? new List<string>();
		    this.UseAttributeBasedAnonymDetection = discoveryResult?.UseAttributeBasedAnonymDetection ?? false;
	    }

	    public int PortNumber { get; }

	    public IReadOnlyList<string> SupportedEndpoints { get; }

	    public IReadOnlyList<string> AnonymEndpoints { get; }

	    public bool UseAttributeBasedAnonymDetection { get; }

        /// <summary>
        /// Example: available [A, IServerCALManager], anonym [A] and the flag false give [A]. With
        /// the flag true, or with no anonym endpoints, the server's available list is returned
        /// unchanged.
        /// </summary>
        private static IReadOnlyList<string> FilterEndpointsByServerResponse(DiscoveryResultDto? discoveryResult)
        {
            if (discoveryResult?.AvailableEndpoints == null)
            {
                return Array.Empty<string>();
            }
            else if (discoveryResult.AnonymEndpoints == null || discoveryResult.AnonymEndpoints.Count == 0)
            {
                return discoveryResult.AvailableEndpoints;
            }
            else
            {
                if (!discoveryResult.UseAttributeBasedAnonymDetection)
                {
                    var result = new List<string>();
                    result.AddRange(discoveryResult.AvailableEndpoints.Except(TMS122ExcludedEndpoints));
                    return result;
                }
                else
                {
                    return discoveryResult.AvailableEndpoints;
                }
            }
        }
    }
}
