/*
 * JSON model of the latest version, its changelog and its download link; the version string is
 * parsed by VersionConverter.
 */
using System;
using Newtonsoft.Json;

namespace RentaZo.FenneVia.Core.Model
{
    public class PluginVersion
    {
        [JsonProperty("version")]
        [JsonConverter(typeof(VersionConverter))]
        public Version LatestVersion { get; set; }

        [JsonProperty("changelog")]
        public string Notes { get; set; }

        [JsonProperty("downloadUrl")]
        public string DownloadUrl { get; set; }
    }
}
