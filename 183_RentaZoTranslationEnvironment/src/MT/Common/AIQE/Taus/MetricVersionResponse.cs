/*
 * JSON model of one metric version: its version string, whether it is the default, its access
 * level as a string, and the MetricInfo it belongs to.
 */
using System;
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public class MetricVersionResponse
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }

        [JsonProperty("accessLevel")]
        public string AccessLevel { get; set; }

        [JsonProperty("metric")]
        public MetricInfo Metric { get; set; }
    }
}
