using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    /// <summary>
    /// The filter groups sent with a lookup.
    /// </summary>
    public class FilterSettings
    {
        [JsonProperty("filterGroups")]
        public List<FilterGroup> FilterGroups { get; private set; }

        public FilterSettings(List<FilterGroup> filterGroups)
        {
            FilterGroups = filterGroups;
        }
    }
}
