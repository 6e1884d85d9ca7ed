/*
 * JSON model of a validation error body whose "detail" array holds ValidationError entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public class HttpValidationError
    {
        [JsonProperty("detail")]
        public List<ValidationError> Detail { get; set; }
    }
}
