// Missing from the first commit (no part holds it): the filter of GetTBSearchHistoryParam. No built caller reads its members.
using System;

namespace RentaZo.Termbase.Common.Server.TBSearchHistory
{
    [Serializable]
    public class TBSearchHistoryFilter
    {
        // Registered with the protobuf model under these names (167).
        public string term;
        public bool? isSuccessful;
    }
}
