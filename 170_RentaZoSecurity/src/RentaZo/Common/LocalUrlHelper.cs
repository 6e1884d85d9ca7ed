using System;
using System.Net;
using RentaZo.Common.Remoting;

namespace RentaZo.Common
{
	public static class LocalUrlHelper
	{
		public static string CheckAndUnifyLocalUrls(string hostWithoutPort)
		{
			// Names compare case-insensitively, and any other host is returned unchanged.
			if (hostWithoutPort == "127.0.0.1" ||
			    string.Compare(hostWithoutPort, RemotingClientHelper.Instance.LocalHostName, StringComparison.OrdinalIgnoreCase) == 0 ||
			    string.Compare(hostWithoutPort, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase) == 0)
			{
				return RemotingClientHelper.Instance.LocalHostName;
			}

			return hostWithoutPort;
		}
	}
}
