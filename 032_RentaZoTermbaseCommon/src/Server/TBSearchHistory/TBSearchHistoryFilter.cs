// Missing from the first commit (no part holds it): the filter of GetTBSearchHistoryParam. No built caller reads its members.
using System;

namespace RentaZo.Termbase.Common.Server.TBSearchHistory
{
    [Serializable]
    public class TBSearchHistoryFilter
    {
    }
}
