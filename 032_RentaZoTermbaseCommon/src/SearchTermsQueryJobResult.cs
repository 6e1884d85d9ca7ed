// Missing from the first commit (no part holds it): the result of IServerTermbaseManager.SearchTerms. No built caller reads its members.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common
{
    [Serializable]
    public class SearchTermsQueryJobResult
    {
        // Registered with the protobuf model under these names (167).
        public List<SingleTBLookupResult> SingleTBLookupResults;
    }
}
