/*
 * JSON body of an estimate request: source and target segments plus the metric, serialized under
 * "source", "target" and "metric".
 */
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public class EstimateRequest
    {
        [JsonProperty("source")]
        public Segment Source { get; set; }

        [JsonProperty("target")]
        public Segment Target { get; set; }

        [JsonProperty("metric")]
        public MetricRequest Metric { get; set; }
    }
}
