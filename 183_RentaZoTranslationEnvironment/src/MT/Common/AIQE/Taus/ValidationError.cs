/*
 * JSON model of one validation error with message and type; "loc" is read as List<object>, so its
 * entries are not tied to one element type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    public class ValidationError
    {
        [JsonProperty("loc")]
        public List<object> Loc { get; set; }

        [JsonProperty("msg")]
        public string Msg { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
