using System.Collections.Generic;

namespace RentaZo.TBInterfaces.Taas
{
    /// <summary>
    /// A TaaS domain with its sub-domains; the root holds the domains a termbase offers.
    /// </summary>
    public class TaasDomainTree
    {
        public string DomainID;
        public string Name;
        public List<TaasDomainTree> SubDomains = new List<TaasDomainTree>();

        /// <summary>
        /// Name of the domain with the given ID anywhere in the tree; empty if there is none.
        /// </summary>
        public string GetDomainName(string domainId) => find(domainId)?.Name ?? string.Empty;

        private TaasDomainTree find(string domainId)
        {
            if (DomainID == domainId)
                return this;
            foreach (var subDomain in SubDomains)
            {
                var found = subDomain.find(domainId);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
