/*
 * Translation request body: languages, text type, method, formality and source units. Both enums
 * serialize by name, PreferTBHits is always false in the JSON, and SourceUnits starts empty.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RentaZo.AGTPlugin.ApiEntities
{
    public class TranslateRequest
    {
        public string SourceLang { get; set; }
        public string TargetLang { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public TextType TextType { get; set; }
        public string Method { get; set; }
        
        public bool PreferTBHits => false;
        [JsonConverter(typeof(StringEnumConverter))]
        public FormalityParameter Formality { get; set; }
        
        public List<SourceUnit> SourceUnits { get; set; } = new List<SourceUnit>();
    }
}
