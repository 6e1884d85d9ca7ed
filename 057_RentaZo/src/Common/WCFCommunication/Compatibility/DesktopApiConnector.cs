/*
 * Decides whether a server can be reached over the HTTPS desktop API and builds clients for it,
 * working with a discoverer that caches one discovery outcome per server address. TryAddServer
 * turns the given address into an HTTPS base address and hands it, with the configured port list,
 * to the discoverer, which probes the ports and records the result. CanConnect then asks that
 * cache whether a contract's type name is supported. CreateClient asks it for the discovered port,
 * rebuilds the base address with that port and gets a compatibility client from the service
 * provider. All three check the configuration flag read once in the constructor, and TryAddServer
 * and CanConnect also decline addresses that IsMyComputerUrl accepts. With
 * ServerDesktopApiDiscoverer, CreateClient needs TryAddServer to have run for the address first,
 * because the port lookup throws for a host that has not been discovered.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Bridarix.Utils.WCF;
using Microsoft.Extensions.Logging;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Common.WCFCommunication.Telemetry;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
     /// <inheritdoc />
     public class DesktopApiConnector : IDesktopApiConnector
     {
          private readonly IServerDesktopApiDiscoverer desktopApiDiscoverer;
          private readonly IServiceProvider serviceProvider;
          private readonly IAddressChecker addressChecker;
          private readonly IRentazoTelemetryLogger telemetryLogger;
          private readonly ILogger logger;

          /// <summary>
          /// Copied from configuration once in the constructor, so a later change to the
          /// configuration does not affect this instance.
          /// </summary>
          private bool IsFeatureEnabled { get; }
          /// <summary>
          /// Passed to the discoverer, which probes the ports in list order and keeps the first one
          /// whose discovery call succeeds.
          /// </summary>
          private List<int> DesktopApiPortList { get; }

          /// <summary>
          /// Initializes a new instance of the <see cref="DesktopApiConnector"/> class.
          /// </summary>
          /// <param name="serviceProvider">Service provider.</param>
          /// <param name="desktopApiDiscoverer">The Desktop API discoverer.</param>
          /// <param name="addressChecker">The address checker provider.</param>
          /// <param name="apiClientConnectionConfig">The API client connection configuration provider.</param>
          /// <param name="telemetryLogger">The telemetry logger.</param>
          /// <param name="logger">Logger.</param>
          public DesktopApiConnector(
               IServiceProvider serviceProvider,
               IServerDesktopApiDiscoverer desktopApiDiscoverer,
               IAddressChecker addressChecker,
               IApiClientConnectionConfiguration apiClientConnectionConfig,
               IRentazoTelemetryLogger telemetryLogger,
               ILogger<IDesktopApiConnector> logger)
          {
               this.serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
               this.addressChecker = addressChecker ?? throw new ArgumentNullException(nameof(addressChecker));
               this.desktopApiDiscoverer = desktopApiDiscoverer ?? throw new ArgumentNullException(nameof(desktopApiDiscoverer));
               this.telemetryLogger = telemetryLogger ?? throw new ArgumentNullException(nameof(telemetryLogger));
               this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

               // Checked on its own because only two of its values are kept, not the object
               // itself.
               if (apiClientConnectionConfig == null)
               {
                    throw new ArgumentNullException(nameof(apiClientConnectionConfig));
               }

               this.IsFeatureEnabled = apiClientConnectionConfig.UseRentazoApiClient;
               this.DesktopApiPortList = apiClientConnectionConfig.GetPreferredPortsList();
          }

          /// <inheritdoc />
          public async Task<bool> TryAddServer(string serverAddress, bool updateConnectionCache)
          {
               // Returns before any logging, telemetry or probing, so the discovery cache never
               // gets an entry for such an address.
               if (addressChecker.IsMyComputerUrl(serverAddress))
               {
                    return false;
               }

               if (!IsFeatureEnabled)
               {
                    this.logger.LogInformation("Currently direct Https connection for Desktop API is disabled.");
                    return false;
               }

               // Try create correct full server address from given address
               string fullServerApiAddress = GetFullServerApiAddress(serverAddress);
               // An empty result means IsCloudServer could not classify the address; this path
               // logs it and tracks it in telemetry instead of throwing. A cloud address without a
               // slash throws from GetFullServerApiAddress and never reaches this check.
               if (string.IsNullOrEmpty(fullServerApiAddress))
               {
                    this.logger.LogWarning("GetFullServerApiAddress failed.");
                    this.telemetryLogger.TrackEvent(new DesktopConnectionEvent { Fail = "GetFullServerApiAddress failed." });
                    return false;
               }

               // Not necessary to update discovery cache again on self server until the initial value of the cache
               if (this.desktopApiDiscoverer.ContainsServerForDesktopApi(serverAddress) && !updateConnectionCache)
               {
                    return false;
               }

               // Guards against a built string that is not an absolute URI; that attempt ends with
               // a warning and a telemetry event.
               if (!Uri.TryCreate(fullServerApiAddress, UriKind.Absolute, out Uri serverUri))
               {
                    this.logger.LogWarning($"TryCreate failed for {fullServerApiAddress}.");
                    this.telemetryLogger.TrackEvent(new DesktopConnectionEvent { ServerUrl = fullServerApiAddress, Fail = "TryCreate" });
                    return false;
               }

               // The cache entry is keyed by the raw serverAddress, not by the built URI, so later
               // CanConnect and CreateClient calls must pass the same raw address;
               // ServerDesktopApiDiscoverer compares these keys without regard to case.
               return await this.desktopApiDiscoverer.FillHttpCapableApiList(serverAddress, serverUri, DesktopApiPortList);
          }

          /// <inheritdoc />
          public bool CanConnect<TContract>(string serverAddress)
          {
               // Uses the same gates as TryAddServer but sends no telemetry on failure; apart from
               // classifying the address, it only reads the discovery cache.
               if (addressChecker.IsMyComputerUrl(serverAddress))
               {
                    return false;
               }

               if (!IsFeatureEnabled)
               {
                    this.logger.LogInformation("Currently direct Https connection for Desktop API is disabled.");
                    return false;
               }

               // Built only to confirm that the address can be classified; the string itself is
               // thrown away.
               string fullServerApiAddress = GetFullServerApiAddress(serverAddress);
               if (string.IsNullOrEmpty(fullServerApiAddress))
               {
                    return false;
               }

               // Compares the contract's simple type name, so two contracts with the same name in
               // different namespaces are treated alike. An address that was never discovered, or
               // that was recorded with no answering port, gives false.
               if (!this.desktopApiDiscoverer.IsEndpointSupportedByServer(serverAddress, typeof(TContract).Name))
               {
                    return false;
               }

               return true;
          }

          /// <inheritdoc />
          public TContract CreateClient<TContract>(string serverAddress, AuthorizationClientType clientType, IReadOnlyDictionary<string, object> messageProperties = null)
          {
               // Unlike CanConnect, this throws instead of returning false, and it checks neither
               // IsMyComputerUrl nor endpoint support; those checks are left to CanConnect.
               if (!IsFeatureEnabled)
               {
                    throw new InvalidOperationException("Currently direct Https connection for Desktop API is disabled.");
               }

               // This is the base address with the discovered port applied, not the default-port
               // address that GetFullServerApiAddress returns.
               string fullServerApiAddress = GetClientBaseAddress(serverAddress);
               return this.serviceProvider.GetCompatibilityService<TContract>(fullServerApiAddress, clientType, messageProperties);
          }

          private string GetClientBaseAddress(string serverAddress)
          {
               // Runs before the address is validated, so a host that was never discovered fails
               // here with the discoverer's exception first.
               var discoveredPort = this.desktopApiDiscoverer.GetDiscoveredPort(serverAddress);

               var fullServerAddress = ValidateAndGetFullServerAddress(serverAddress);

               var uriBuilder = new UriBuilder(fullServerAddress);
               uriBuilder.Port = discoveredPort;

               var discoveredUri = uriBuilder.Uri;
               return discoveredUri.ToString();
          }

          /// <summary>
          /// Turns the empty-string result of GetFullServerApiAddress into an
          /// InvalidOperationException, so CreateClient does not build a client from an empty
          /// address.
          /// </summary>
          private string ValidateAndGetFullServerAddress(string serverAddress)
          {
               if (!IsFeatureEnabled)
               {
                    throw new InvalidOperationException("Currently direct Https connection for Desktop API is disabled.");
               }

               // Try create correct full server address from given address
               string fullServerApiAddress = GetFullServerApiAddress(serverAddress);
               if (string.IsNullOrEmpty(fullServerApiAddress))
               {
                    throw new InvalidOperationException("Invalid server address format, server address is empty: '" + serverAddress + "'");
               }

               return fullServerApiAddress;
          }

          private string GetFullServerApiAddress(string serverAddress)
          {
               // Cuts at the first colon, so anything after the port, including a path, is dropped
               // too.
               string TrimPort(string host)
               {
                    int portSplitter = host.IndexOf(':');
                    if (portSplitter > -1)
                         return host.Substring(0, portSplitter);

                    return host;
               }

               const string wcfUrlProtocol = "https";
               const string rentazoDesktopApiPath = "memoqdesktopapi";

               var hostname = string.Empty;
               var isCloudServerStatus = addressChecker.IsCloudServer(serverAddress);
               if (!isCloudServerStatus.HasValue)
               {
                    // could not determine the status of the server, the server is probably doesn't exist
                    return string.Empty;
               }

               if (isCloudServerStatus == true)
               {
                    // No scheme is expected in the address: the first segment is taken as the host
                    // and the second as the cloud path segment.
                    var serverAddressSegments = serverAddress.Split('/');
                    if (serverAddressSegments.Length >= 2)
                    {
                         hostname = TrimPort(serverAddressSegments[0]);
                         return ($"{wcfUrlProtocol}://{hostname}/{serverAddressSegments[1]}/{rentazoDesktopApiPath}/").ToLower();
                    }
                    else
                    {
                         throw new InvalidOperationException("Invalid server address format for cloud server: " + serverAddress);
                    }
               }

               hostname = TrimPort(serverAddress);
               return ($"{wcfUrlProtocol}://{hostname}/{rentazoDesktopApiPath}/").ToLower();
          }
     }
}
