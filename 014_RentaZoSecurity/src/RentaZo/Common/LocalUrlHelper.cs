/*
 * Maps a host that refers to this machine onto the remoting helper's local host name, so loopback
 * and DNS names compare equal; any other host is returned unchanged.
 */
using System;

namespace RentaZo.Common
{
    public static class LocalUrlHelper
    {
        public static string CheckAndUnifyLocalUrls(string hostWithoutPort)
        {
            // The name comparisons ignore case, but the IPv4 loopback literal must match exactly.
            if (hostWithoutPort == "127.0.0.1"
                || string.Compare(hostWithoutPort, Remoting.RemotingClientHelper.Instance.LocalHostName, StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(hostWithoutPort, System.Net.Dns.GetHostName(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return Remoting.RemotingClientHelper.Instance.LocalHostName;
            }
            else
            {
                return hostWithoutPort;
            }
        }
    }
}
