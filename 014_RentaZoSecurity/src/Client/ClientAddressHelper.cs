/*
 * Converts between service URIs, short instance URLs of the form host[:port][/architecture], and
 * server keys. GetServerInstanceUrlParts does the parsing for the other methods. GetServerKey
 * normalizes a parsed instance URL, dropping the port when it matches the port configured for the
 * active transport. GetEndpointAddressOnClient expands a parsed instance URL into a net.tcp
 * endpoint whose path begins with rentazo/architecture.
 */
using System;

namespace RentaZo.Security.Client
{
	public static class ClientAddressHelper
	{
		public static string GetServerAddress(Uri serviceUri)
		{
			string host = serviceUri.Host;
			int port = serviceUri.Port;
			string serviceUriAbsolutePath = serviceUri.AbsolutePath;

			string[] serviceUriAbsolutePathParts = serviceUriAbsolutePath.Split(new char[] { '/' });
			string serverArchitecture = serviceUriAbsolutePathParts[2]; // default or raid

			if (serverArchitecture == "default")
			{
				return String.Format("{0}:{1}", host, port);
			}
			else
			{
				return String.Format("{0}:{1}/{2}", host, port, serverArchitecture);
			}
		}

		/// <summary>
		/// Serverkey is "host:port/ServerArchitecture", e.g. "localhost:13124/default", "serverhost:13123/raid", etc.
		/// </summary>
		public static string GetServerKey(string instanceUrl)
		{
			string host;
			string serverArchitecture;
			int port;

			string machineKey = null;

			GetServerInstanceUrlParts(instanceUrl, out host, out port, out serverArchitecture);

			host = RentaZo.Common.LocalUrlHelper.CheckAndUnifyLocalUrls(host);

			// The port is omitted when it equals the WCF-configured port, or the remoting port if
			// WCF is off. With a configured port of 13124, "localhost:13124/default" becomes host
			// + "/default", and "serverhost:13123/raid" keeps its port.
			if (port != -1)
			{
				int configuredPort;
				if (RentaZo.Security.Client.WCF.WcfClientHelper.Enabled)
				{
					configuredPort = RentaZo.Security.Client.WCF.WcfClientHelper.ConfiguredPort;
				}
				else
				{
					configuredPort = Common.Remoting.RemotingClientHelper.Instance.Port;
				}

				if (port == configuredPort)
				{
					port = -1;
				}
			}

			string serverKey1 = (port == -1) ? host : host + ":" + port;
			string serverKey2 = (serverArchitecture == null) ? serverKey1 : serverKey1 + "/" + serverArchitecture;
			string serverKeyWithMachineKey = (machineKey == null) ? serverKey2 : serverKey2 + "/" + machineKey;

			return serverKeyWithMachineKey;
		}

		internal static System.ServiceModel.EndpointAddress GetEndpointAddressOnClient(string instanceUrl, RentaZo.Security.Client.WCF.ConnectionBindingInfo connectionBindingInfo, int portInConfig, string serverObjectName)
		{
			// A null instance URL yields a null address instead of throwing.
			if (instanceUrl == null)
			{
				return null;
			}
			else
			{
				string host;
				string serverArchitecture;
				int port;
				GetServerInstanceUrlParts(instanceUrl, out host, out port, out serverArchitecture);

				if (port == -1)
				{
					port = portInConfig;
				}

				if (serverArchitecture == null)
				{
					serverArchitecture = "default";
				}

				UriBuilder myUriBuilder = new UriBuilder("net.tcp", host, port,
					String.Format("{0}/{1}{2}{3}/{4}", "rentazo", serverArchitecture, (connectionBindingInfo.BindingProtocol == RentaZo.Security.Client.WCF.BindingProtocol.SecureTcp) ? "/tls" : "",
					connectionBindingInfo.UseReliableSession ? "/reliable" : "", serverObjectName)
					);

				// Hosts under that domain get a wildcard DNS identity for it, so the server
				// certificate is matched against the wildcard name rather than the exact host.
				if (host.ToLower().Contains("hostedservice.example"))
				{
					System.ServiceModel.EndpointIdentity endpointIdentity = System.ServiceModel.EndpointIdentity.CreateDnsIdentity("*.hostedservice.example");
					return new System.ServiceModel.EndpointAddress(myUriBuilder.Uri, endpointIdentity, new System.ServiceModel.Channels.AddressHeader[] { });
				}
				else
				{
					return new System.ServiceModel.EndpointAddress(myUriBuilder.Uri, new System.ServiceModel.Channels.AddressHeader[] { });
				}
			}
		}

		public static void GetServerInstanceUrlParts(string instanceUrl, out string host, out int port, out string instanceId)
		{
			if (instanceUrl == null)
			{
				throw new ArgumentNullException("host");
			}

			string first2Parts;
			string[] parts = instanceUrl.Split(new char[] { '/' });

			// Only the first two '/' segments are used. For "host:13123/raid" instanceId is
			// "raid". For "host" it is null.
			if (parts.Length > 1)
			{
				first2Parts = parts[0];
				instanceId = parts[1];
			}
			else
			{
				first2Parts = instanceUrl;
				instanceId = null;
			}

			string[] portHostParts = first2Parts.Split(new char[] { ':' });

			if (portHostParts.Length > 1)
			{
				host = portHostParts[0];
				// A non-numeric port throws FormatException. A missing port is reported as -1,
				// which callers treat as "use the configured port".
				port = Convert.ToInt32(portHostParts[1]);
			}
			else
			{
				host = first2Parts;
				port = -1;
			}
		}
	}
}
