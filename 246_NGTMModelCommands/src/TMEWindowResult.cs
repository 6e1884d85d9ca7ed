using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to TMEWindow: one result for each asked scope index.
    /// </summary>
    public class TMEWindowResult
    {
        [JsonProperty("results")]
        public List<Result> Results { get; private set; }

        public class Result
        {
            [JsonProperty("scopeIndex")]
            public int ScopeIndex { get; private set; }
            [JsonProperty("entry")]
            public NGTM.Model.Entry Entry { get; private set; }
            /// <summary>True for the entry that heads its cluster of duplicates (the direct edit handler (169) keeps it with the entry).</summary>
            [JsonProperty("dupClusterHead")]
            public bool DupClusterHead { get; private set; }
        }
    }
}
