/*
 * Stores the protocol per server URL in an in-memory dictionary guarded by a lock; an unknown URL
 * yields null and setting again replaces the value.
 */
using System.Collections.Generic;

namespace RentaZo.Security.Client.ProtocolDetection
{
	class SimpleProtocolCache : IProtocolStore
	{
		readonly Dictionary<string, ProtocolInfo> cache = new Dictionary<string, ProtocolInfo>();

		public ProtocolInfo GetProtocolInfo(string serverUrl)
		{
			lock (cache)
			{
				ProtocolInfo result;
				cache.TryGetValue(serverUrl, out result);
				return result;
			}
		}

		public void SetProtocolInfo(string serverUrl, ProtocolInfo protocolInfo)
		{
			lock (cache)
			{
				cache[serverUrl] = protocolInfo;
			}
		}
	}
}
