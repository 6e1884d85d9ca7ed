// Stand-in for Genuine Channels' KnownHosts (not served by any registry): only the member the
// program's files call.
using System.Collections.Generic;

namespace Belikov.GenuineChannels.TransportContext
{
	/// <summary>The hosts a channel has been asked to reach, by host URL.</summary>
	public class KnownHosts
	{
		private readonly Dictionary<string, HostInformation> hosts = new Dictionary<string, HostInformation>();

		/// <summary>The host of that URL, or null when the channel never was asked to reach it.</summary>
		public HostInformation Get(string url)
		{
			HostInformation host = null;
			lock (hosts)
			{
				if (url != null)
				{
					hosts.TryGetValue(url, out host);
				}
			}
			return host;
		}

		internal void Add(string url)
		{
			lock (hosts)
			{
				if (!hosts.ContainsKey(url))
				{
					hosts.Add(url, new HostInformation(url));
				}
			}
		}
	}
}
