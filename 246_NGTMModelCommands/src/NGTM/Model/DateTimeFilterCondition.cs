using Newtonsoft.Json;

namespace NGTM.Model
{
    public class DateTimeFilterCondition : FilterCondition
    {
        [JsonProperty("value")]
        public ulong Value { get; private set; }
        [JsonProperty("value2")]
        public ulong? Value2 { get; private set; }
        [JsonProperty("operator")]
        public DateTimeOperatorType Operator { get; private set; }

        public DateTimeFilterCondition(string metaName, ulong value, ulong? value2, DateTimeOperatorType op) : base(metaName, FilterMetaType.DateTime)
        {
            Value = value;
            Value2 = value2;
            Operator = op;
        }

        public enum DateTimeOperatorType
        {
            Less, LessOrEqual, Greater, GreaterOrEqual, Between
        }
    }
}
