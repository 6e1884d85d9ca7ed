/*
 * JSON model whose translation field holds the translated text.
 */
using Newtonsoft.Json;

namespace RentaZo.FenneVia.Core.Model
{
    public class Translation
    {
        [JsonProperty("translation")]
        public string Text { get; set; }
    }
}
