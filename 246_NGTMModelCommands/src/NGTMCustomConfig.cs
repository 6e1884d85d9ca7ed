/*
 * Holds two settings that Newtonsoft.Json maps to the JSON keys shown; the private setters are
 * filled only by a constructor or by deserialization.
 */
using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    public class NGTMCustomConfig
    {
        [JsonProperty("NGTMIndexBehaviour")]
        public string NGTMIndexBehaviour { get; private set; }

        [JsonProperty("SimplifiedSpectreProcessing")]
        public bool SimplifiedSpectreProcessing { get; private set; }

        /// <summary>
        /// Json.NET builds the object through this constructor, so keys missing from the JSON keep
        /// false and an empty string rather than null.
        /// </summary>
        public NGTMCustomConfig()
        {
            SimplifiedSpectreProcessing = false;
            NGTMIndexBehaviour = string.Empty;
        }

        /// <summary>
        /// The parameters share the property names, so this. is required to assign the properties.
        /// </summary>
        public NGTMCustomConfig(bool SimplifiedSpectreProcessing, string NGTMIndexBehaviour)
        {
            this.SimplifiedSpectreProcessing = SimplifiedSpectreProcessing;
            this.NGTMIndexBehaviour = NGTMIndexBehaviour;
        }
    }
}
