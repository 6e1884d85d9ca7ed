using System;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    /// <summary>The domain combinations the online MT offers for one of its language pair codes.</summary>
    [Serializable]
    public class AODomainCombinationsPerLanguagePair
    {
        public int LanguagePairCode;
        public AODomainCombination[] AODomainCombinations;
    }
}
