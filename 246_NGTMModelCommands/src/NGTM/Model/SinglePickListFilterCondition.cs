using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    public class SinglePickListFilterCondition : FilterCondition
    {
        [JsonProperty("value")]
        public List<string> Value { get; private set; }
        [JsonProperty("operator")]
        public SinglePickListOperatorType Operator { get; private set; }

        public SinglePickListFilterCondition(string metaName, List<string> value, SinglePickListOperatorType op) : base(metaName, FilterMetaType.SinglePickList)
        {
            Value = value;
            Operator = op;
        }

        public enum SinglePickListOperatorType
        {
            Is, IsNot,
            // The value is one of a list of words (an editing scope's metadata conditions).
            ManualAsWordListString
        }
    }
}
