using Newtonsoft.Json;

namespace NGTM.Model
{
    /// <summary>
    /// A typed metadata value of a translation memory entry or scheme, as the engine exchanges it.
    /// </summary>
    public class MetaItem
    {
        [JsonProperty("type")]
        public MetaType Type { get; private set; }
        [JsonProperty("value")]
        public object Value { get; private set; }
        [JsonProperty("custom")]
        public bool IsCustom { get; private set; }

        public MetaItem(MetaType type, object value, bool custom = false)
        {
            Type = type;
            Value = value;
            IsCustom = custom;
        }

        public enum MetaType
        {
            Unknown,
            Bool,
            Int,
            UInt32,
            Long,
            String,
            Text,
            Note,
            Date,
            DateTime,
            DateTime64,
            Picklist,
            FinalChoicePicklist,
            MultiPickList,
            Fuzzy,
            Query,
            Select,
            Segmentation
        }
    }
}
