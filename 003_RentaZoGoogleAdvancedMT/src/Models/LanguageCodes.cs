/*
 * Wraps the languageCodes array of a glossary that is not one-way.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RentaZo.GoogleAdvancedMT.Models
{
    public class LanguageCodes
    {
        [JsonProperty("languageCodes")]
        public List<string> Codes;
    }
}
