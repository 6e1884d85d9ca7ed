// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. No built caller reads its members.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class SearchPatternInTBsParams
    {
        // Registered with the protobuf model under these names (167).
        public string Pattern { get; set; }
        public string LookupSetting { get; set; }
        public int DesiredPage, PageSize, EntryId;
        public bool ForBrowseTerms, BeginsWithSearch;
    }
}
