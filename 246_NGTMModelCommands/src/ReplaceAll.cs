/*
 * Describes a ReplaceAll command for Json.NET: the text to find and its replacement in a named
 * translation memory, where to search, and two matching flags. Every value comes from the
 * constructor, and the command name is fixed to "ReplaceAll".
 */
using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    public class ReplaceAll
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("oldText")]
        public string OldText { get; private set; }
        [JsonProperty("newText")]
        public string NewText { get; private set; }
        [JsonProperty("placeToSearch")]
        public ReplaceAllType PlaceToSearch { get; private set; }
        [JsonProperty("caseSensitive")]
        public bool CaseSensitive { get; private set; }
        [JsonProperty("onlyWholeWords")]
        public bool OnlyWholeWords { get; private set; }

        public ReplaceAll(string tmName, string oldText, string newText, ReplaceAllType placeToSearch, bool caseSensitive, bool onlyWholeWords)
        {
            CommandName = "ReplaceAll";
            TranslationMemoryName = tmName;
            OldText = oldText;
            NewText = newText;
            PlaceToSearch = placeToSearch;
            CaseSensitive = caseSensitive;
            OnlyWholeWords = onlyWholeWords;
        }

        /// <summary>
        /// Each ReplaceIn name is an alias with the same byte value as its short form, so
        /// ReplaceInBoth equals Both (2). Without a string enum converter, Json.NET writes the
        /// number, and ToString on an aliased value may return either name.
        /// </summary>
        public enum ReplaceAllType : byte
        {
            Target = 0x00,
            Source = 0x01,
            Both = 0x02,
            ReplaceInTarget = Target,
            ReplaceInSource = Source,
            ReplaceInBoth = Both
        }
    }

}
