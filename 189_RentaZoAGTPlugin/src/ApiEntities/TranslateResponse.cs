/*
 * Translation reply with translated pairs and content and context character counts, each required,
 * so Json.NET throws when one is absent or null. TextType is read by name and may be absent but
 * not null.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RentaZo.AGTPlugin.ApiEntities
{
    public class TranslateResponse
    {
        [JsonProperty(Required = Required.Always)]
        public List<TranslationPair> Translations { get; set; } = new List<TranslationPair>();
        [JsonProperty(Required = Required.Always)]
        public int ContentChars { get; set; }
        [JsonProperty(Required = Required.Always)]
        public int ContextChars { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty(Required = Required.DisallowNull)]
        public TextType TextType { get; set; }
    }
}
