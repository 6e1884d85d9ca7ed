/*
 * One source text with its translation; Json.NET throws when either is missing or null.
 */
using Newtonsoft.Json;

namespace RentaZo.AGTPlugin.ApiEntities
{
    public class TranslationPair
    {
        [JsonProperty(Required = Required.Always)]
        public string SourceText { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string TargetText { get; set; }
    }
}
