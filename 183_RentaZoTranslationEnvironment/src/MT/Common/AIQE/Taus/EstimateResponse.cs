/*
 * JSON wrapper whose "estimateResult" field holds the EstimateResult with its score and metric.
 */
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public class EstimateResponse
    {
        [JsonProperty("estimateResult")]
        public EstimateResult EstimateResult { get; set; }
    }
}
