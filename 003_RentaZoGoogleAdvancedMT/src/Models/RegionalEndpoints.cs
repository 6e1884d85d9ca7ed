/*
 * Location list. The initializer means a missing locations array gives an empty loop, not null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RentaZo.GoogleAdvancedMT.Models
{
    public class RegionalEndpoints
    {
        [JsonProperty("locations")]
        public List<Location> Locations { get; set; } = new List<Location>();
    }
}
