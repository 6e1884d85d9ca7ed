using Newtonsoft.Json;

namespace NGTM.Model
{
    public class NumberFilterCondition : FilterCondition
    {
        [JsonProperty("value")]
        public int Value { get; private set; }
        [JsonProperty("value2")]
        public int? Value2 { get; private set; }
        [JsonProperty("operator")]
        public NumberOperatorType Operator { get; private set; }

        public NumberFilterCondition(string metaName, int value, int? value2, NumberOperatorType op) : base(metaName, FilterMetaType.Numeric)
        {
            Value = value;
            Value2 = value2;
            Operator = op;
        }

        public enum NumberOperatorType
        {
            Equal, NotEqual, Less, LessOrEqual, Greater, GreaterOrEqual, Between
        }
    }
}
