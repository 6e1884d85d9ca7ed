// Missing from the first commit (no part holds it): builds the domain tree the host shows (023's TaasDomainTree) from the
// service's flat domain list, written from its caller (OptionsForm, TaasOperator).
using System.Linq;
using RentaZo.TaasClient.RestClient;
using RentaZo.TBInterfaces.Taas;

namespace RentaZo.TaasClient
{
    internal static class DomainHelper
    {
        /// <summary>A root without id or name holding the top domains, each with its sub-domains.</summary>
        public static TaasDomainTree CreateDomainTree(Domain[] domains)
        {
            var root = new TaasDomainTree();
            root.SubDomains.AddRange(childrenOf(null, domains));
            return root;
        }

        private static TaasDomainTree[] childrenOf(string parentId, Domain[] domains)
        {
            return domains.Where(d => string.IsNullOrEmpty(parentId) ? string.IsNullOrEmpty(d.ParentId) : d.ParentId == parentId)
                .Select(d =>
                {
                    var tree = new TaasDomainTree { DomainID = d.Id, Name = d.Name };
                    tree.SubDomains.AddRange(childrenOf(d.Id, domains));
                    return tree;
                }).ToArray();
        }
    }
}
