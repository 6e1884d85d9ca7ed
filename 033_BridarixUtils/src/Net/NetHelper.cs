using System;
using System.Linq;
using System.Net;

namespace Bridarix.Utils.Net
{
	public static class NetHelper
	{
		/// <summary>
		/// True when the URL's host is localhost or a loopback address; the machine's own names are not looked up.
		/// </summary>
		public static bool IsLocalhostNotLocalDns(string url)
		{
			Uri uri;
			string host = Uri.TryCreate(url, UriKind.Absolute, out uri) && !string.IsNullOrEmpty(uri.Host) ? uri.Host : url;
			IPAddress ip;
			return host != null && (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
				|| IPAddress.TryParse(host.Trim('[', ']'), out ip) && IPAddress.IsLoopback(ip));
		}

		/// <summary>
		/// True when the address (an IP address, a host name or a URL) names this machine:
		/// localhost, a loopback address, or one of the machine's own names or addresses.
		/// </summary>
		public static bool IsLocal(string addressOrUrl)
		{
			if (string.IsNullOrEmpty(addressOrUrl))
				return false;
			Uri uri;
			string host = Uri.TryCreate(addressOrUrl, UriKind.Absolute, out uri) && !string.IsNullOrEmpty(uri.Host)
				? uri.Host
				: addressOrUrl;
			host = host.Trim('[', ']');
			if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase))
				return true;
			IPAddress ip;
			if (IPAddress.TryParse(host, out ip))
			{
				if (IPAddress.IsLoopback(ip))
					return true;
			}
			else if (string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(host, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
				return true;
			else
				return false;
			try
			{
				return Dns.GetHostAddresses(Dns.GetHostName()).Contains(ip);
			}
			catch (System.Net.Sockets.SocketException)
			{
				return false;
			}
		}
	}
}
