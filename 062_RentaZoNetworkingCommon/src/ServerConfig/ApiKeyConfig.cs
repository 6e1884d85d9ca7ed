/*
 * Serializable switch with a list of API keys; the default constructor gives a disabled switch and
 * an empty list.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerConfig
{
    [System.Serializable]
    public class ApiKeyConfig
    {
        public bool ApiKeyEnabled;
        public List<string> ApiKeys;

        public ApiKeyConfig()
        {
            ApiKeyEnabled = false;
            ApiKeys = new List<string>();
        }

        public ApiKeyConfig(bool apiKeyEnabled, IEnumerable<string> apiKeys)
        {
            ApiKeyEnabled = apiKeyEnabled;
            // ToList builds a new list, so later changes to the source sequence do not reach
            // ApiKeys; a null sequence throws ArgumentNullException.
            ApiKeys = apiKeys.ToList();
        }
    }
}
