using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    /// <summary>
    /// Filters that apply together; with matchAll an entry must meet every filter, else any one.
    /// </summary>
    public class FilterGroup
    {
        [JsonProperty("matchAll")]
        public bool MatchAll { get; private set; }
        [JsonProperty("filters")]
        public List<Filter> Filters { get; private set; }

        public FilterGroup(bool matchAll, List<Filter> filters)
        {
            MatchAll = matchAll;
            Filters = filters;
        }
    }
}
