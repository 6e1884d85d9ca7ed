using Newtonsoft.Json;

namespace NGTM.Model
{
    /// <summary>
    /// A condition on one metadata field of an entry.
    /// </summary>
    public abstract class FilterCondition
    {
        [JsonProperty("meta")]
        public string MetaName { get; private set; }
        [JsonProperty("metaType")]
        public FilterMetaType MetaType { get; private set; }

        protected FilterCondition(string metaName, FilterMetaType metaType)
        {
            MetaName = metaName;
            MetaType = metaType;
        }

        public enum FilterMetaType
        {
            Text,
            Numeric,
            DateTime,
            SinglePickList,
            MultiPickList
        }
    }
}
