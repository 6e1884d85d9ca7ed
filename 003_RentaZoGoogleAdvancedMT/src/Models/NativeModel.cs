/*
 * JSON shape of one model entry: dataset, language pair, example counts, and creation and update
 * times kept as raw strings.
 */
using Newtonsoft.Json;

namespace RentaZo.GoogleAdvancedMT.Models
{
    public class NativeModel
    {
        [JsonProperty("name")]
        public string Name;
        [JsonProperty("displayName")]
        public string DisplayName;
        [JsonProperty("dataset")]
        public string DataSet;
        [JsonProperty("sourceLanguageCode")]
        public string SourceLanguageCode;
        [JsonProperty("targetLanguageCode")]
        public string TargetLanguageCode;
        /// <summary>
        /// Both counts stay 0 when the JSON leaves them out.
        /// </summary>
        [JsonProperty("trainExampleCount")]
        public int TrainExampleCount = 0;
        [JsonProperty("validateExampleCount")]
        public int ValidateExampleCount = 0;
        [JsonProperty("createTime")]
        public string CreateTime;
        [JsonProperty("updateTime")]
        public string UpdateTime;
        /// <summary>
        /// Has no JsonProperty attribute, so under Json.NET defaults it binds only to a key
        /// matching its own name.
        /// </summary>
        public string Location;
    }
}
