/*
 * Serializable IP filter switch with the list of addresses it includes.
 */
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerConfig
{
    [System.Serializable]
    public class IpFilterConfig
    {
        public bool IpFilteringEnabled;
        public List<string> IpAddressesIncluded = new List<string>();

        public IpFilterConfig(bool ipFilteringEnabled, IEnumerable<string> ipAddressesIncluded)
        {
            IpFilteringEnabled = ipFilteringEnabled;
            // AddRange copies the given addresses into the list created by the field initializer;
            // a null sequence throws ArgumentNullException.
            IpAddressesIncluded.AddRange(ipAddressesIncluded);
        }
    }
}
