using System;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    /// <summary>Server-side settings of the online machine-translation service: where it is, the account used and how long to wait for results.</summary>
    [Serializable]
    public class AsiaOnlineConfig
    {
        public string WebserviceUrl { get; set; }
        public int WebservicePort { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int AccountNumber { get; set; }
        public int ProjectNumber { get; set; }
        /// <summary>Hours to wait for a translation result.</summary>
        public int WaitTime { get; set; }
        public AODomainCombinationsPerLanguagePair[] AODomCombsPerLangPair;
        public int[] ProjectIds;
    }
}
