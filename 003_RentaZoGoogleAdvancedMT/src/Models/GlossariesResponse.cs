/*
 * One page of the glossary listing; a missing or blank nextPageToken ends paging in
 * GlossaryLoader.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RentaZo.GoogleAdvancedMT.Models
{
    public class GlossariesResponse
    {
        [JsonProperty("glossaries")]
        public List<GlossaryResponse> Glossaries { get; set; }
        [JsonProperty("nextPageToken")]
        public string NextPageToken { get; set; }
    }
}
