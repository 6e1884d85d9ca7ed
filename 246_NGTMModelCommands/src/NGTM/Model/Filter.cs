using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    /// <summary>
    /// A lookup filter: entries meeting all its conditions are dropped (hard) or get the penalty (soft).
    /// </summary>
    public class Filter
    {
        [JsonProperty("penalty")]
        public uint Penalty { get; private set; }
        [JsonProperty("type")]
        public FilterType Type { get; private set; }
        [JsonProperty("conditions")]
        public List<FilterCondition> Conditions { get; private set; }

        public Filter(uint penalty, FilterType type, List<FilterCondition> conditions)
        {
            Penalty = penalty;
            Type = type;
            Conditions = conditions;
        }

        public enum FilterType
        {
            Hard,
            Soft,
            // Conditions joined by "or": an editing scope's built-in metadata conditions.
            Union
        }
    }
}
