using System.Collections.Generic;

namespace Bridarix.Utils.WCF.Client
{
	/// <summary>
	/// Keeps the open proxies per server URL, so all of a server's proxies can be aborted at once.
	/// </summary>
	public class ConnectionManager
	{
		public static readonly ConnectionManager Instance = new ConnectionManager();

		private readonly Dictionary<string, List<IProxyWrapper>> proxies = new Dictionary<string, List<IProxyWrapper>>();

		public void RegisterProxy(string serverUrl, IProxyWrapper proxyWrapper)
		{
			lock (proxies)
			{
				if (!proxies.TryGetValue(serverUrl, out var list))
					proxies.Add(serverUrl, list = new List<IProxyWrapper>());
				if (!list.Contains(proxyWrapper))
					list.Add(proxyWrapper);
			}
		}

		public void UnregisterProxy(string serverUrl, IProxyWrapper proxyWrapper)
		{
			lock (proxies)
			{
				if (proxies.TryGetValue(serverUrl, out var list))
					list.Remove(proxyWrapper);
			}
		}

		public void AbortAll(string serverUrl)
		{
			IProxyWrapper[] toAbort;
			lock (proxies)
			{
				if (!proxies.TryGetValue(serverUrl, out var list))
					return;
				toAbort = list.ToArray();
			}
			foreach (var proxy in toAbort)
				proxy.Abort();
		}
	}
}
