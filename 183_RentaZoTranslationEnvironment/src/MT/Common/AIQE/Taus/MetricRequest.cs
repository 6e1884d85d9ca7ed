/*
 * JSON model naming the metric an EstimateRequest asks for, sent as "uid" plus "version".
 */
using System;
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public class MetricRequest
    {
        [JsonProperty("uid")]
        public string Uid { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
