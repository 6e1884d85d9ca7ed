// Missing from the first commit (no part holds it; no caller): a result data class that the protobuf registration
// (167) names, with the members it registers.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class EntriesOfTB
    {
        public List<TBEntry> TBEntries { get; set; }
        public string[] TBLanguages { get; set; }
    }
}
