// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. No built caller reads its members.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class GetTBFiltersParams
    {
        // Registered with the protobuf model under these names (167).
        public bool IncludeTBName { get; set; }
        public bool IncludeIsDefault;
        public bool LoadCriterion;

        public GetTBFiltersParams()
        {
        }

        /// <summary>209's TBResourceControl: the filters of a termbase, with or without its name (237's older
        /// GetTBFilters(Guid, bool includeTBName)).</summary>
        public GetTBFiltersParams(bool includeTBName)
        {
            IncludeTBName = includeTBName;
        }

    }
}
