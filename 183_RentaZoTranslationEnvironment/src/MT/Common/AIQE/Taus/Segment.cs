/*
 * JSON model of a text value plus its language, used as both source and target in EstimateRequest.
 */
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public class Segment
    {
        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }
    }
}
