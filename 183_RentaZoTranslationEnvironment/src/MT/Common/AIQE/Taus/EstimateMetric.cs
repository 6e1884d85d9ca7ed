/*
 * JSON model of the metric identity inside an estimate result, read from the "uid" and "version"
 * fields.
 */
using System;
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public class EstimateMetric
    {
        [JsonProperty("uid")]
        public string Uid { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
