using System;
using System.Linq;
using System.Net;
using System.ServiceModel;
using Bridarix.Utils.WCF;

namespace RentaZo.Common.WCFCommunication
{
	public static class ClientAddressHelper
	{
		/// <summary>
		/// Gets the derivable server address from RentaZoServerWcfService endpoint address
		/// </summary>
		/// <param name="serviceUri"></param>
		public static string GetServerAddress(Uri serviceUri, bool dontIncludePortForDefaults)
		{
			string serverAddress = serviceUri.Host;
			int port = serviceUri.Port;

			// The absolute path begins with '/', so element 0 is empty and element 2 is the
			// segment after the first one. For example, "/rentazo/acme/..." gives "acme".
			string[] segents = serviceUri.AbsolutePath.Split('/');
			// additional segment can appear in case of https. in this case, we have to take the third segment
			string instanceName = segents[2];

			if (dontIncludePortForDefaults)
			{
				// The port is left out only when it is the scheme's default, such as http on 80 or
				// https on 443.
				if ((serviceUri.Scheme == "http" && serviceUri.Port == 80) || (serviceUri.Scheme == "https" && serviceUri.Port == 443))
				{
					// The "default" instance name is never shown in the address.
					if (instanceName != "default")
						return String.Format("{0}/{1}", serverAddress, instanceName);

					return serverAddress;
				}
			}

			if (instanceName != "default")
				return String.Format("{0}:{1}/{2}", serverAddress, port, instanceName);

			return String.Format("{0}:{1}", serverAddress, port);
		}

		public static string GetServerAddressWithoutPort(Uri serviceUri)
		{
			string serverAddress = serviceUri.Host;
			string[] segents = serviceUri.AbsolutePath.Split('/');
			// additional segment can appear in case of https. in this case, we have to take the third segment
			string instanceName = segents[2];

			if (instanceName != "default")
				return String.Format("{0}/{1}", serverAddress, instanceName);

			return serverAddress;
		}

		public static string GetServerKey(string instanceUrl, int configuredPort = -1)
		{
			string protocolPrefix, host, instanceId;
			int port;
			string origin = null;
			GetServerInstanceUrlParts(instanceUrl, out host, out port, out instanceId, out protocolPrefix);

			// Protocol is NOT returned; we disregard the protocol for instance identity

			host = CheckAndUnifyLocalUrls(host);

			// A port equal to the configured port is dropped, so addresses with and without the
			// explicit port map to the same key.
			if ((port != -1) && (port == configuredPort))
				port = -1;

			string hostWithPort = (port != -1) ? String.Format("{0}:{1}", host, port) : host;

			// return hostAndPort                 if no instance name was specified
			// return hostAndPort/instName        if an instance name was specified
			// return hostAndPort/instName/origin if an instance name and an origin was specified

			string instServerKey = (instanceId == null) ? hostWithPort : String.Format("{0}/{1}", hostWithPort, instanceId);
			// origin is always null here, so the key never gets an origin suffix.
			string finalServerKey = (origin == null) ? instServerKey : String.Format("{0}/{1}", instServerKey, origin);

			return finalServerKey;
		}

		/// <summary>
		/// All local aliases, including the machine's own DNS name, map to "localhost" so they
		/// produce one key.
		/// </summary>
		private static string CheckAndUnifyLocalUrls(string hostWithoutPort)
		{
			// Because of Hyper v, we should replace the loop back IP address, not localhost.
			if (hostWithoutPort == "127.0.0.1" || String.Compare(hostWithoutPort, "localhost", StringComparison.OrdinalIgnoreCase) == 0 ||
				String.Compare(hostWithoutPort, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase) == 0)
			{
				return "localhost";
			}

			return hostWithoutPort;
		}

		/// <summary>
		/// Very similar to server retrieving derivable from Uri
		/// - use this from client only after you have specified the 'origin'!!
		/// </summary>
		/// <param name="instanceUrl">usually configured accounttype.server and accounttype.origin(optional)</param>
		/// <param name="connectionBindingInfo"></param>
		/// <param name="portInConfig">Note, that this is NOT the fallback port.
		///		In case of NetHttp or NetHttps, this is the port where the server is listening on.
		///		This should come from configuration!</param>
		/// <param name="serverObjectName"></param>
		/// <returns></returns>
		public static EndpointAddress GetEndpointAddressOnClient(string instanceUrl, ConnectionBindingInfo connectionBindingInfo, int portInConfig, string serverObjectName)
		{
			// probably pro users don't have it?
			if (instanceUrl == null)
				return null;
			string host, instanceId, protocolPrefix;
			int port;
			GetServerInstanceUrlParts(instanceUrl, out host, out port, out instanceId, out protocolPrefix);

			ProtocolTypeInfo protInfo = ProtocolTypeInfo.GetProtocolTypeInfo(connectionBindingInfo.BindingProtocol);

			// Without an explicit port, NetHttp and NetHttps use the configured port and other
			// protocols use their default port.
			if (port == -1)
			{
				if (connectionBindingInfo.BindingProtocol == BindingProtocol.NetHttp || connectionBindingInfo.BindingProtocol == BindingProtocol.NetHttps)
					port = portInConfig;
				else
					port = protInfo.DefaultPort;
			}

			// A URL with no instance segment targets the "default" instance.
			if (instanceId == null) // can this happen?..
				instanceId = "default";

			// As of 16/12/2009, recommended constructor kept breaking the clients
			// who were setting custom port/server when instantiating the service-client proxy obj.
			// Recommended one works perfect in the Web Service environment - though.
			UriBuilder serviceUriBuilder = new UriBuilder(
				protInfo.AddressPrefix,
				host,
				port,
				String.Format(
					"{0}/{1}{2}{3}/{4}",
					"rentazo",
					instanceId,
					connectionBindingInfo.BindingProtocol == BindingProtocol.NetHttps ? "/tls" : "",
					connectionBindingInfo.UseReliableSession ? "/reliable" : "",
					serverObjectName)
				);

			// For hosts under this domain the service identity is checked against a wildcard DNS
			// name, not the exact host.
			if (host.ToLower().Contains("hostedservice.example"))
			{
				var identity = EndpointIdentity.CreateDnsIdentity("*.hostedservice.example");
				return new EndpointAddress(serviceUriBuilder.Uri, identity);
			}
			else
			{
				return new EndpointAddress(serviceUriBuilder.Uri);
			}
		}

		public static void GetServerInstanceUrlParts(string instanceUrl, out string host, out int port, out string instanceId, out string protocolPrefix)
		{
			if (instanceUrl == null)
				throw new ArgumentNullException("instanceUrl");

			// split protocol prefix, including ://
			if (instanceUrl.Contains("://"))
			{
				protocolPrefix = instanceUrl.Substring(0, instanceUrl.IndexOf("://") + 3);
				instanceUrl = instanceUrl.Substring(protocolPrefix.Length);
			}
			else
			{
				protocolPrefix = null;
			}

			// split instance id, excluding /
			string hostAndPort;
			string[] pieces = instanceUrl.Split('/');
			if (pieces.Length > 1)
			{
				hostAndPort = pieces[0];
				instanceId = pieces[1];
			}
			else
			{
				hostAndPort = instanceUrl;
				instanceId = null;
			}

			// split host & port
			pieces = hostAndPort.Split(':');
			if (pieces.Length > 1)
			{
				host = pieces[0];
				port = Convert.ToInt32(pieces[1]);
			}
			else
			{
				host = hostAndPort;
				port = -1;
			}
		}

		public static string GetServerAddressWithInstanceNameFromRentaZoUrl(string rawString, out string partsWithoutHostAndInstanceName)
		{
			// Everything after this is lower-cased, including the out parameter.
			string lower = rawString.ToLower();
			if (!lower.StartsWith("rentazo://"))
				throw new Exception("This operation is expected to be called only with the rentazo uri scheme.");
			if (lower.Length <= "rentazo://".Length)
				throw new Exception("Invalid rentazo uri scheme.");

			lower = lower.Remove(0, "rentazo://".Length);
			// Removing the trailing slashes first keeps an empty last piece from changing the
			// piece count.
			lower = lower.TrimEnd('/');

			string address;
			string[] pieces = lower.Split('/');
			if (pieces.Length == 1) // before all this (pwd change, code activation) host
				address = pieces[0];
			else if (pieces.Length > 4 || (pieces.Length == 4 && !pieces[3].StartsWith("?"))) // after activation emails, pwd change emails
				address = String.Join("/", new[] { pieces[0], pieces[1] });
			else // new-style activation emails
				address = pieces[0];

			// The host part, or host/instance, is removed from the front of the string and the
			// rest is returned with its leading '/'.
			partsWithoutHostAndInstanceName = lower.Remove(0, address.Length);
			return address;
		}
	}
}
