/*
 * Deserialized regions reply; Json.NET rejects a missing or null SupportedRegions list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace RentaZo.AGTPlugin.ApiEntities
{
    internal class RegionsResponse
    {
        [JsonProperty(Required = Required.Always)]
        public List<SettingRegion> SupportedRegions { get; set; }
    }
}
