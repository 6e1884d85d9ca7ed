using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    public class MultiPickListFilterCondition : FilterCondition
    {
        [JsonProperty("value")]
        public List<string> Value { get; private set; }
        [JsonProperty("operator")]
        public MultiPickListOperatorType Operator { get; private set; }

        public MultiPickListFilterCondition(string metaName, List<string> value, MultiPickListOperatorType op) : base(metaName, FilterMetaType.MultiPickList)
        {
            Value = value;
            Operator = op;
        }

        public enum MultiPickListOperatorType
        {
            IncludesAll, IncludesNone, DoesNotInclude, IncludesAny
        }
    }
}
