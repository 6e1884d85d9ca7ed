/*
 * Deserialized languages reply; Json.NET rejects a missing or null SupportedLanguages list.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace RentaZo.AGTPlugin.ApiEntities
{
    internal class GetLanguagesResponse
    {
        [JsonProperty(Required = Required.Always)]
        public List<string> SupportedLanguages { get; set; }
    }
}
