using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// How concordance hits are sorted.
    /// </summary>
    public class SortParams
    {
        [JsonProperty("ascending")]
        public bool Ascending { get; set; }
        [JsonProperty("column")]
        public ColumnField Column { get; set; }
        [JsonProperty("firstLast")]
        public FirstLastField FirstLast { get; set; }
        [JsonProperty("meta")]
        public MetaField Meta { get; set; }
    }
}
