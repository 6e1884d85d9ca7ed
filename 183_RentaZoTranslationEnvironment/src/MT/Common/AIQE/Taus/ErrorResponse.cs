/*
 * JSON shape of an error body, mapping the "code" and "message" fields onto Code and Message.
 */
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public class ErrorResponse
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
