using System;
using System.Net;
using System.ServiceModel;
using Bridarix.Utils.WCF;

namespace RentaZo.Common.WCFCommunication;
/// <summary>
/// Static helper class for client address generation.
/// </summary>
public static class ClientAddressHelper {
  /// <summary>
  /// Extracts the server address without the WCF instance name. e.g. http://host/rentazo/default to host
  /// </summary>
  /// <param name="serviceUri">WCF service uri</param>
  /// <param name="dontIncludePortForDefaults">If true, port suffix will not be included for the default scheme - port combinations (http 80 and https 443).</param>
  /// <returns>The server address with port suffix (if needed).</returns>
  public static string GetServerAddress(Uri serviceUri, bool dontIncludePortForDefaults) {
    // Get the Host address without the instance name. e.g. net.tcp://host:14202/rentazo/default to host:14202
    string hostAddress = serviceUri.Host;
    int port = serviceUri.Port;

    // AbsolutePath keeps its leading slash, so "/rentazo/default" splits into "", "rentazo",
    // "default" and index 2 is the instance name. A path with fewer than two segments throws
    // IndexOutOfRangeException.
    string path = serviceUri.AbsolutePath;
    string[] parts = path.Split(new[] { '/' });
    string instanceName = parts[2];

    if (dontIncludePortForDefaults) {
      if (serviceUri.Scheme == "http" && serviceUri.Port == 80 || serviceUri.Scheme == "https" && serviceUri.Port == 443) {
        // The instance named "default" is left out of the address, while any other instance is
        // appended as "host/instance".
        return instanceName == "default" ? hostAddress : string.Format("{0}/{1}", hostAddress, instanceName);
      }
    }

    return instanceName == "default" ? string.Format("{0}:{1}", hostAddress, port) : string.Format("{0}:{1}/{2}", hostAddress, port, instanceName);
  }

  /// <summary>
  /// Extracts the server address without port and WCF instance name. e.g. http://host/rentazo/default to host
  /// </summary>
  /// <param name="serviceUri">WCF service uri</param>
  /// <returns>The server address without port suffix (if specified) and WCF instance name.</returns>
  public static string GetServerAddressWithoutPort(Uri serviceUri) {
    // Get the Host address without the instance name. e.g. net.tcp://host:14202/rentazo/default to host
    string hostAddress = serviceUri.Host;

    // Same parsing as GetServerAddress: index 2 of the split path is the instance name, and a
    // shorter path throws.
    string path = serviceUri.AbsolutePath;
    string[] parts = path.Split(new[] { '/' });
    string instanceName = parts[2];

    return instanceName == "default" ? hostAddress : string.Format("{0}/{1}", hostAddress, instanceName);
  }

  /// <summary>
  /// Creates an internal server key from server instance url and port.
  /// </summary>
  /// <param name="instanceUrl"> Server instance url. </param>
  /// <param name="configuredPort"> Configured server port, or -1 if unknown. </param>
  /// <returns></returns>
  public static string GetServerKey(string instanceUrl, int configuredPort = -1) {
    // Only host, port and instance id are used here. The protocol prefix is discarded, so keys
    // from URLs that differ only by scheme are equal.
    GetServerInstanceUrlParts(instanceUrl, out string hostWithoutPort, out int port, out string serverInstanceId, out _);

    // Loopback aliases and the local machine name all become "localhost", so one local server gets
    // one key however it was addressed.
    hostWithoutPort = CheckAndUnifyLocalUrls(hostWithoutPort);

    // An explicit port equal to the configured one is treated as absent. With configuredPort 2000,
    // "host:2000" and "host" give the same key "host". The -1 check keeps an unknown configured
    // port from matching.
    if (port != -1 && port == configuredPort) {
      port = -1; // configured port is also the default port, and if that is the case
      // the port is not included in the server key, to enforce backward compatibility
    }

    string serverKey = port == -1 ? hostWithoutPort : string.Format("{0}:{1}", hostWithoutPort, port);

    // An instance id is appended when present, e.g. "host:3000/inst". No id gives "host:3000".
    if (serverInstanceId != null) {
      serverKey = string.Format("{0}/{1}", serverKey, serverInstanceId);
    }

    return serverKey;
  }

  private static string CheckAndUnifyLocalUrls(string hostWithoutPort) {
    if (hostWithoutPort == "127.0.0.1" || string.Compare(hostWithoutPort, "localhost", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(hostWithoutPort, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase) == 0) {
      return "localhost";
    }

    return hostWithoutPort;
  }

  public static EndpointAddress GetEndpointAddressOnClient(string instanceUrl, ConnectionBindingInfo connectionBindingInfo, int portInConfig, string serverObjectName) {
    if (instanceUrl == null) {
      return null;
    }

    GetServerInstanceUrlParts(instanceUrl, out string host, out int port, out string instanceName, out _);

    ProtocolTypeInfo protocolTyeInfo = ProtocolTypeInfo.GetProtocolTypeInfo(connectionBindingInfo.BindingProtocol);

    // For the TCP bindings, a URL without a port falls back to the configured port. Other bindings
    // use the protocol's default port.
    if (port == -1) {
      if (connectionBindingInfo.BindingProtocol == BindingProtocol.Tcp || connectionBindingInfo.BindingProtocol == BindingProtocol.NetTcp)
        port = portInConfig;
      else
        port = protocolTyeInfo.DefaultPort;
    }

    // A URL with no instance id addresses the "default" instance, which matches how
    // GetServerAddress leaves "default" out.
    if (instanceName == null) {
      instanceName = "default";
    }

    UriBuilder uriBuilder = new UriBuilder(protocolTyeInfo.AddressPrefix,
                                           host,
                                           port,
                                           $@"rentazo/{instanceName}{(connectionBindingInfo.BindingProtocol == BindingProtocol.NetTcp ? "/tls" : "")}{(connectionBindingInfo.UseReliableSession ? "/reliable" : "")}/{serverObjectName}");

    // For hosts containing this domain, the endpoint expects a wildcard DNS identity so the
    // certificate's name matches any subhost.
    if (host.ToLower().Contains("cloudhost.example")) {
      EndpointIdentity identity = new DnsEndpointIdentity("*.cloudhost.example");
      return new EndpointAddress(uriBuilder.Uri, identity);
    }
    return new EndpointAddress(uriBuilder.Uri);
  }

  /// <summary>
  /// Splits a server instance url into its parts.
  /// </summary>
  /// <param name="instanceUrl"> Server instance url. </param>
  /// <param name="host"> Server host </param>
  /// <param name="port"> Server port, or -1 if not specified </param>
  /// <param name="instanceId"> Server instance, or null if not specified </param>
  /// <param name="protocolPrefix"> Protocol prefix, or null if not specified </param>
  /// <exception cref="ArgumentNullException"></exception>
  public static void GetServerInstanceUrlParts(string instanceUrl, out string host, out int port, out string instanceId, out string protocolPrefix) {
    if (instanceUrl == null) {
      throw new ArgumentNullException("instanceUrl");
    }

    if (instanceUrl.Contains("://")) {
      protocolPrefix = instanceUrl.Substring(0, instanceUrl.IndexOf("://") + 3);
      instanceUrl = instanceUrl.Substring(protocolPrefix.Length);
    }
    else {
      protocolPrefix = null;
    }

    string hostAndPort;
    // Only the first path segment counts as the instance id. Any further segments are ignored.
    string[] instanceUrlParts = instanceUrl.Split(new[] { '/' });
    if (instanceUrlParts.Length > 1) {
      hostAndPort = instanceUrlParts[0];
      instanceId = instanceUrlParts[1];
    }
    else {
      hostAndPort = instanceUrl;
      instanceId = null;
    }

    string[] hostAndPortParts = hostAndPort.Split(new[] { ':' });
    if (hostAndPortParts.Length > 1) {
      host = hostAndPortParts[0];
      // A non-numeric port throws FormatException from Convert.ToInt32.
      port = Convert.ToInt32(hostAndPortParts[1]);
    }
    else {
      host = hostAndPort;
      port = -1;
    }
  }

  public static string GetServerAddressWithInstanceNameFromRentaZoUrl(string rawString, out string partsWithoutHostAndInstanceName) {
    // The whole URL is lowercased, so the returned host, instance and remainder are all lowercase.
    string workstring = rawString.ToLower();
    if (!workstring.StartsWith("rentazo://")) {
      throw new Exception("This operation is expected to be called only with the rentazo uri scheme.");
    }
    if (workstring.Length <= "rentazo://".Length) {
      throw new Exception("Invalid rentazo uri scheme.");
    }
    workstring = workstring.Remove(0, "rentazo://".Length);
    workstring = workstring.TrimEnd(new[] { '/' });

    string serverAndInstance;
    string[] splits = workstring.Split(new[] { '/' });
    if (splits.Length == 1) // only host part
    {
      serverAndInstance = splits[0];
    }
    else if (splits.Length > 4 || (splits.Length == 4 && !splits[3].StartsWith("?"))) // more than rentazo://host/instance/module_type/binding_information is not allowed
    {
      serverAndInstance = string.Join("/", new[] { splits[0], splits[1] });
    }
    else {
      serverAndInstance = splits[0]; // only host and instance part
    }
    partsWithoutHostAndInstanceName = workstring.Remove(0, serverAndInstance.Length);
    return serverAndInstance;
  }
}
