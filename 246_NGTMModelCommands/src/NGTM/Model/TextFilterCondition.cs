using Newtonsoft.Json;

namespace NGTM.Model
{
    public class TextFilterCondition : FilterCondition
    {
        [JsonProperty("value")]
        public string Value { get; private set; }
        [JsonProperty("operator")]
        public TextOperatorType Operator { get; private set; }

        public TextFilterCondition(string metaName, string value, TextOperatorType op) : base(metaName, FilterMetaType.Text)
        {
            Value = value;
            Operator = op;
        }

        public enum TextOperatorType
        {
            Equal, NotEqual, StartsWith, EndsWith
        }
    }
}
