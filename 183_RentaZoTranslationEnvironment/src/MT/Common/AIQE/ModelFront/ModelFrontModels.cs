/*
 * JSON shapes for the ModelFront exchange. The request sends an array of original/translation
 * pairs under "rows". The response returns a status string and an array of result rows with risk,
 * quality, labels and constants.
 */
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.ModelFront
{
    public class ModelFrontRequest
    {
        [JsonProperty("rows")]
        public RequestRow[] Rows { get; set; }
    }

    public class ModelFrontResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("rows")]
        public Row[] Rows { get; set; }
    }

    public class RequestRow
    {
        [JsonProperty("original")]
        public string Original { get; set; }

        [JsonProperty("translation")]
        public string Translation { get; set; }
    }

    public class Row
    {
        /// <summary>
        /// Json.NET leaves an absent numeric field at its default, so a row missing risk or quality
        /// reads as 0.
        /// </summary>
        [JsonProperty("risk")]
        public double Risk { get; set; }

        [JsonProperty("quality")]
        public double Quality { get; set; }

        [JsonProperty("labels")]
        public string[] Labels { get; set; }

        [JsonProperty("constants")]
        public string[] Constants { get; set; }
    }
}
