/*
 * Hands out integer auth codes per function number and server URL, caching them in a static
 * two-level map. The first request for a URL fetches four codes in one server call and seeds that
 * URL's cache. Other function numbers are fetched one at a time and cached on first use. IsMagical
 * is a check on the code for 4610.
 */
using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerConfig;
using System.Collections.Concurrent;

namespace RentaZo.Project
{
    public class ServerAuthCodeProvider : IServerAuthCodeProvider
    {
        private static ServerAuthCodeProvider _instance;
        private ServerAuthCodeProvider()
        { }

        /// <summary>
        /// The instance is created lazily on first access.
        /// </summary>
        public static ServerAuthCodeProvider Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ServerAuthCodeProvider();
                }
                return _instance;
            }
        }

        public enum MagicEnum
        {
            Magical = 4610,

        }

        /// <summary>
        /// The outer key is the server URL, and the inner map goes from function number to code.
        /// </summary>
        private static ConcurrentDictionary<string, ConcurrentDictionary<int, int>> serverAuthCodes = new ConcurrentDictionary<string, ConcurrentDictionary<int, int>>();

        public int GetServerAuthCode(int funcNum, string serverURL)
        {
            IServerMainConfigManager serverConfig = RemotingObjectFactory.GetServerMainConfigManager(serverURL);
            // Without a config manager the result is 0, and nothing is cached for that URL.
            if (serverConfig == null)
            {
                return 0;
            }
            if (!serverAuthCodes.ContainsKey(serverURL))
            {
                var serverAuthCodeForUrl = new ConcurrentDictionary<int, int>(1, 10);
                // The returned codes are taken by position, so codes[i] pairs with the i-th
                // requested number. A shorter array throws IndexOutOfRangeException.
                int[] codes = serverConfig.GetServerAuthCodes(new int[] { 4000, 4200, 4400, 4610 });
                serverAuthCodeForUrl.TryAdd(4000, codes[0]);
                serverAuthCodeForUrl.TryAdd(4200, codes[1]);
                serverAuthCodeForUrl.TryAdd(4400, codes[2]);
                serverAuthCodeForUrl.TryAdd(4610, codes[3]);

                serverAuthCodes.TryAdd(serverURL, serverAuthCodeForUrl);
            }

            // Seeded numbers such as 4200 come from the cache. Any other funcNum costs one server
            // call the first time only.
            return serverAuthCodes[serverURL].GetOrAdd(funcNum, _ => serverConfig.GetServerAuthCode(funcNum));
        }

        public bool IsMagical(string serverURL)
        {
            // This returns true only for a code of exactly 1, so the 0 returned for a missing
            // config gives false.
            return GetServerAuthCode(4610, serverURL) == 1;
        }

    }
}
