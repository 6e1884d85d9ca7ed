// Missing from the first commit (no part holds it; no caller): a result data class that the protobuf registration
// (167) names, with the members it registers.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class TBEntryDetailed
    {
        public TBEntry tbEntry;
        public List<TBEntryHistoryBase> tbEntryHistory;
    }
}
