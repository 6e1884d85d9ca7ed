/*
 * Keeps ProtocolInfo per server URL in memory, locking the dictionary on every read and write so
 * threads can share one instance.
 */
using System.Collections.Generic;

namespace Bridarix.Utils.WCF.ProtocolDetection
{
    internal class SimpleProtocolCache : IProtocolStore
    {
        private readonly Dictionary<string, ProtocolInfo> cache = new Dictionary<string, ProtocolInfo>();

        public ProtocolInfo GetProtocolInfo(string serverUrl)
        {
            lock (this.cache)
            {
                this.cache.TryGetValue(serverUrl, out ProtocolInfo info);
                // An unknown URL yields the default value instead of throwing.
                return info;
            }
        }

        public void SetProtocolInfo(string serverUrl, ProtocolInfo protocolInfo)
        {
            lock (this.cache)
            {
                // The indexer replaces any existing entry, so the last write for a URL wins.
                this.cache[serverUrl] = protocolInfo;
            }
        }
    }
}
