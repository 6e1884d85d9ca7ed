using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    /// <summary>
    /// A custom metadata field of a memory's scheme: its type and, for pick lists, its choices.
    /// </summary>
    public class MetaSchemeItem
    {
        [JsonProperty("metaType")]
        public MetaItem.MetaType MetaType { get; private set; }
        [JsonProperty("choices")]
        public List<string> Choices { get; private set; }

        public MetaSchemeItem(MetaItem.MetaType metaType, List<string> choices)
        {
            MetaType = metaType;
            Choices = choices;
        }
    }
}
