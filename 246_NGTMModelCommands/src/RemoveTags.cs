/*
 * Describes a RemoveTags command as an object Json.NET can serialize. It holds a translation
 * memory name, the tag types to remove, and an optional list of legacy IDs and tag name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    public class RemoveTags
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("tagTypes")]
        public List<Tag.TagType> TagTypes { get; private set; }
        [JsonProperty("legacyIDs")]
        public List<int> LegacyIDs { get; private set; }
        [JsonProperty("tagName")]
        public string TagName { get; private set; }


        /// <summary>
        /// Leaving legacyIDs or tagName out keeps that property null. Under default serializer
        /// settings its key is still written, with a null value.
        /// </summary>
        public RemoveTags(string tmName, List<Tag.TagType> tagTypes, List<int> legacyIDs = null, string tagName = null)
        {
            CommandName = "RemoveTags";
            TranslationMemoryName = tmName;
            TagTypes = tagTypes;
            LegacyIDs = legacyIDs;
            TagName = tagName;
        }
    }
}
