/*
 * JSON model of one estimate: the metric that produced it, its numeric score, and the billed
 * character count.
 */
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public class EstimateResult
    {

        [JsonProperty("metric")]
        public EstimateMetric Metric { get; set; }

        [JsonProperty("score")]
        public double Score { get; set; }

        [JsonProperty("billedCharacters")]
        public int BilledCharacters { get; set; }
    }
}
