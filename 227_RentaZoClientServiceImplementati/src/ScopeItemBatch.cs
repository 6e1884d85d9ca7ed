using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Project;

namespace RentaZo.ClientService.Implementation
{
    /// <summary>
    /// We define the IScopeItemBatch implementation on this one, for our server-side functions.
    /// </summary>
    class ScopeItemBatch : IScopeItemBatch
    {
        public IEnumerable<IScopeItem> ScopeItems { get; private set; }

        public IDocumentInfo DocumentInfo { get; private set; }

        /// <summary>
        /// The sequence is stored as given, not copied, so it is enumerated lazily by whoever reads
        /// ScopeItems.
        /// </summary>
        public ScopeItemBatch(IEnumerable<IScopeItem> scopeItems, IDocumentInfo documentInfo)
        {
            ScopeItems = scopeItems;
            DocumentInfo = documentInfo;
        }
    }
}
