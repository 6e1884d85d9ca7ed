/*
 * JSON model of an import job's id, time bounds, data channel, size and progress.
 */
using System;
using Newtonsoft.Json;

namespace RentaZo.FenneVia.Core.Model
{
    public class ImportJob
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("begin")]
        public long Begin { get; set; }

        [JsonProperty("end")]
        public long End { get; set; }

        [JsonProperty("dataChannel")]
        public int DataChannel { get; set; }

        [JsonProperty("progress")]
        public float Progress { get; set; }

        [JsonProperty("size")]
        public long Size { get; set; }

        public int PercentProgress
        {
            // Progress is scaled as a fraction, so 0.456 gives 46. Math.Round rounds halves to
            // even, so 0.125 gives 12.
            get { return (int)Math.Round(Progress * 100); }
        }
    }
}
