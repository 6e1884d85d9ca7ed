/*
 * Probes servers for desktop API support and caches the outcome per address, answering both the
 * connector's queries and the anonym-capability queries from one dictionary.
 * FillHttpCapableApiList tries each port in order, requests discovery/index through an IApiClient
 * whose base address is set to that port, and stores the first successful reply. If no port
 * answers, it stores null, so a failed server still counts as known. The readers treat a missing
 * key and a null entry differently: ContainsServerForDesktopApi is true for both stored cases,
 * GetDiscoveredPort throws only for a missing key and returns 443 for a null entry, and
 * IsAttributeBasedAnonymDetectionPreferred throws for either.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Common.WCFCommunication.Telemetry;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient.Abstractions;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    /// <inheritdoc />
    public class ServerDesktopApiDiscoverer : IServerDesktopApiDiscoverer, IServerAnonymCapabilityCache
    {
        private const string DiscoveryIndexEndpointPath = "discovery/index";

        private readonly ConcurrentDictionary<string, IDiscoveredConnectionDetail?> apiDetailsForServers;

        private readonly IServiceProvider serviceProvider;
        private readonly IRentazoTelemetryLogger telemetryLogger;
        private readonly ILogger logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerDesktopApiDiscoverer"/> ServerDesktopApiDiscoverer.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="telemetryLogger">The telemetry logger.</param>
        /// <param name="logger">The logger.</param>
        public ServerDesktopApiDiscoverer(IServiceProvider serviceProvider, IRentazoTelemetryLogger telemetryLogger, ILogger<IServerDesktopApiDiscoverer> logger)
        {
            // Keys ignore case, so addresses that differ only in letter case share one entry; a
            // null value marks a server that was probed without success.
            this.apiDetailsForServers = new ConcurrentDictionary<string, IDiscoveredConnectionDetail?>(StringComparer.InvariantCultureIgnoreCase);
            this.serviceProvider = serviceProvider;
            this.telemetryLogger = telemetryLogger;
            this.logger = logger;
        }

        /// <inheritdoc />
        public bool ContainsServerForDesktopApi(string serverAddress)
        {
            return this.apiDetailsForServers.ContainsKey(serverAddress);
        }

        /// <inheritdoc />
        public bool IsEndpointSupportedByServer(string serverAddress, string contract)
        {
            // A single lookup is used, so the check and the read see the same entry.
            if (!this.apiDetailsForServers.TryGetValue(serverAddress, out var detail) || detail == null)
            {
                return false;
            }

            return detail.SupportedEndpoints.Contains(contract);
        }

        public int GetDiscoveredPort(string serverAddress)
        {
            // Throws only for an address never passed to FillHttpCapableApiList; a recorded
            // failure does not throw.
            if (!this.apiDetailsForServers.ContainsKey(serverAddress))
            {
                throw new InvalidOperationException("The given host is not discovered yet.");
            }

            // the current WCF-based logic caches the ServerLoginInfo which determines the API port, therefore
            // the discovery will always be triggered in every case, even in case of the cache is updated.
            // In order to reach the connection we need to use an already known port (10006 or 443).
            return this.apiDetailsForServers[serverAddress]?.PortNumber ?? 443;
        }

        /// <summary>
        /// Unlike GetDiscoveredPort, an unknown server or a recorded failure gives an empty list
        /// instead of an exception.
        /// </summary>
        public IReadOnlyList<string> GetAnonymEndpoints(string serverAddress)
        {
            if (!this.apiDetailsForServers.ContainsKey(serverAddress))
            {
                return Array.Empty<string>();
            }

            return this.apiDetailsForServers[serverAddress]?.AnonymEndpoints ?? Array.Empty<string>();
        }

        /// <summary>
        /// The strictest reader: both an unknown server and a recorded failure throw, so callers
        /// must know that discovery succeeded.
        /// </summary>
        public bool IsAttributeBasedAnonymDetectionPreferred(string serverAddress)
        {
            if (!this.apiDetailsForServers.TryGetValue(serverAddress, out var detail))
            {
                throw new InvalidOperationException("The given host is not discovered yet.");
            }

            if (detail == null)
            {
                throw new InvalidOperationException("The given host is already discovered but it did not provide discovery result.");
            }

            return detail.UseAttributeBasedAnonymDetection;
        }

        /// <inheritdoc />
        public async Task<bool> FillHttpCapableApiList(string serverAddress, Uri serverUri, IReadOnlyList<int> ports)
        {
            this.logger?.LogInformation($"Starting discovery of Desktop API supported endpoints for server {serverUri} on ports {string.Join(", ", ports)}.");

            // Each port is awaited in turn, and the first success ends the loop. Example: with
            // ports [p1, p2] where p1 fails, p1 is logged as failed, then p2 is stored and true is
            // returned.
            foreach (var port in ports)
            {
                var resultForPort = await this.TryFillHttpCapableApiListAsync(serverUri, port);
                if (resultForPort != null)
                {
                    this.logger?.LogInformation($"Successfully discovered Desktop API supported endpoints for server {serverUri} on port {port}. Supported endpoints: {string.Join(", ", resultForPort.SupportedEndpoints)}");
                    // Overwrites any earlier entry, so a repeated discovery replaces the cached
                    // port and endpoints.
                    this.apiDetailsForServers[serverAddress] = resultForPort;

                    return true;
                }
                else
                {
                    this.logger?.LogInformation($"Failed to discover Desktop API supported endpoints for server {serverUri} on port {port}. Trying next port if available.");
                }
            }

            // Also stored when the port list is empty, so the server counts as discovered:
            // CanConnect then reports no support, and GetDiscoveredPort returns 443.
            this.apiDetailsForServers[serverAddress] = null;

            return false;
        }

        private async Task<DiscoveredConnectionDetail?> TryFillHttpCapableApiListAsync(Uri baseServerUri, int port)
        {
	        // Keeps the scheme and path of the base URI and replaces only the port.
	        var candidateUri = new UriBuilder(baseServerUri) {Port = port}.Uri;

	        // IApiClient must be registered: the result of GetService is used without a null
	        // check, and this runs before the try block, so the resulting exception reaches the
	        // caller instead of counting as a failed port.
	        IApiClient? apiClient = this.serviceProvider.GetService<IApiClient>();
	        apiClient!.HttpClientInitAction = httpClient => httpClient.BaseAddress = candidateUri;

	        var discoveryTelemetryEvent = new DesktopConnectionEvent
	                                      {
		                                      ServerUrl = baseServerUri.ToString(),
	                                      };

	        try
	        {
		        // Any exception from the request is caught below and makes this port count as
		        // failed.
		        var discoveryResult = await apiClient!.GetAsync<DiscoveryResultDto>(DiscoveryIndexEndpointPath);

		        try
		        {
                    // Wrapped in its own try so that an error while logging cannot turn a good
                    // reply into a failed port.
                    discoveryResult?.AvailableEndpoints?.ForEach((endpoint) =>

                        this.logger.LogDebug($"Endpoint discovered at {candidateUri}: {endpoint}"));
                }
		        catch
		        {
                    // Ignore it as logging is transparent.
		        }

		        // A null reply does not fail: it becomes a detail with empty lists, so the port is
		        // still stored as successful.
		        var discoveryResultForPort = new DiscoveredConnectionDetail(port, discoveryResult);
		        // Telemetry records the filtered list, so excluded endpoints do not appear in it.
		        discoveryTelemetryEvent.DiscoveredApiList = discoveryResultForPort.SupportedEndpoints;

		        this.telemetryLogger.TrackEvent(discoveryTelemetryEvent);
		        return discoveryResultForPort;
	        }
	        catch (Exception ex)
	        {
		        this.logger.LogError(ex, $"Failed to retrieve Desktop API supported endpoints from {candidateUri}{DiscoveryIndexEndpointPath} on port {port}.");
		        // The full exception text, including the stack trace, goes into the telemetry Fail
		        // field.
		        discoveryTelemetryEvent.Fail = ex.ToString();
		        this.telemetryLogger.TrackEvent(discoveryTelemetryEvent);
		        return null;
	        }
        }
    }
}
