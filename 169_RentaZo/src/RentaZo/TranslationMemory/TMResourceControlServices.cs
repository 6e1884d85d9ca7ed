using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
    public class TMResourceControlServices
    {
        readonly IServerNGTMCompatibilityChecker ServerChecker;

        public TMResourceControlServices(IServerNGTMCompatibilityChecker serverChecker)
        {
            ServerChecker = serverChecker;
        }


        /// <summary>
        /// Returns true if the given TM could be easily converted to an NGTM locally.
        /// i. e. it's a local TM, not a local pointer to a server TM,
        /// it's not been globalized, etc.
        /// </summary>
        public bool IsTmNGTMConvertible(TMGlobalInfo tmGlobalInfo, string serverURL)
        {
            if (tmGlobalInfo.IsLocal())
            {
                return (tmGlobalInfo.TMEngineType == TMEngineType.Classic);
            }

            // An empty MasterServerUrl means this TM is itself the master, not a local pointer to
            // another server's TM.
            var isGlobal = string.IsNullOrEmpty(tmGlobalInfo.MasterServerUrl);
            // Server compatibility is checked last, so it is only queried for classic global TMs.
            return isGlobal && tmGlobalInfo.TMEngineType == TMEngineType.Classic && ServerChecker.IsServerNGTMCompatible(serverURL);
        }
    }
}
