/*
 * JSON model holding a source language and a map from each target language to its vector string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RentaZo.FenneVia.Core.Model
{
    public class ContextVector
    {
        [JsonProperty("source")]
        public string SourceLanguage;

        [JsonProperty("vectors")]
        public Dictionary<string, string> Vectors;

        public string GetVectorString(string target)
        {
            // Missing targets and empty strings both come back as null, so callers need to test
            // only for null.
            if (!Vectors.ContainsKey(target))
            {
                return null;
            }

            if (Vectors[target].Length <= 0)
            {
                return null;
            }

            return Vectors[target];
        }
    }
}
