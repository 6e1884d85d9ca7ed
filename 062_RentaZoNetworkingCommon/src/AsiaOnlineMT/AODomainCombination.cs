using System;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    /// <summary>Passed through by the online machine-translation contract; its callers read no members of it.</summary>
    [Serializable]
    public class AODomainCombination
    {
        public long DomainCombinationCode;
        public string DomainCombinationName;
    }
}
