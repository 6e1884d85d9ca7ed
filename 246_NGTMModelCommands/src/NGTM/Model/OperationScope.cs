using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    /// <summary>
    /// The scope positions an editing operation applies to, and how they count.
    /// </summary>
    public class OperationScope
    {
        [JsonProperty("posIXs")]
        public List<int> PosIXs { get; private set; }
        [JsonProperty("type")]
        public OperationScopeTypes Type { get; private set; }

        public OperationScope(List<int> posIXs, OperationScopeTypes type)
        {
            PosIXs = posIXs;
            Type = type;
        }

        public enum OperationScopeTypes
        {
            OperationToLimitedToPosIXs,
            Exclusion,
            InclusionLimitedToPosIXs
        }
    }
}
