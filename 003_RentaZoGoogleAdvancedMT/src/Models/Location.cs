/*
 * One location entry. GlossaryLoader uses only LocationId and skips "global" in any letter case.
 */
using Newtonsoft.Json;

namespace RentaZo.GoogleAdvancedMT.Models
{
    public class Location
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("locationId")]
        public string LocationId { get; set; }
    }
}
