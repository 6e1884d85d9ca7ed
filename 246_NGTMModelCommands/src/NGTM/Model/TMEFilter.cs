using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    /// <summary>
    /// Limits an editing scope: words on either side, modification time (ticks), tags, roles and a custom filter.
    /// </summary>
    public class TMEFilter
    {
        [JsonProperty("sourceWords")]
        public string[] SourceWords { get; private set; }
        [JsonProperty("targetWords")]
        public string[] TargetWords { get; private set; }
        [JsonProperty("caseSensitive")]
        public bool CaseSensitive { get; private set; }
        [JsonProperty("modifiedAfter")]
        public long ModifiedAfter { get; private set; }
        [JsonProperty("modifiedBefore")]
        public long ModifiedBefore { get; private set; }
        [JsonProperty("tags")]
        public int Tags { get; private set; }
        [JsonProperty("roles")]
        public Roles[] Roles { get; private set; }
        [JsonProperty("customFilter")]
        public Filter CustomFilter { get; private set; }

        public TMEFilter(string[] sourceWords, string[] targetWords, bool caseSensitive, long modifiedAfter, long modifiedBefore, int tags, Roles[] roles, Filter customFilter)
        {
            SourceWords = sourceWords;
            TargetWords = targetWords;
            CaseSensitive = caseSensitive;
            ModifiedAfter = modifiedAfter;
            ModifiedBefore = modifiedBefore;
            Tags = tags;
            Roles = roles;
            CustomFilter = customFilter;
        }
    }
}
