/*
 * Wrapper for a models listing; Models stays null when the JSON has no models array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RentaZo.GoogleAdvancedMT.Models
{
    public class NativeModels
    {
        [JsonProperty("models")]
        public List<NativeModel> Models { get; set; }
    }
}
