/*
 * Builds a ChangeMetadata command object for Json.NET to serialize. It names a translation memory,
 * a list of legacy IDs and the metadata items to change. The command name is fixed by the
 * constructor, and each nested MetaToChange becomes one object in the "metas" array.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    public class ChangeMetadata
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("legacyIDs")]
        public List<int> LegacyIDs { get; private set; }
        [JsonProperty("metas")]
        public List<MetaToChange> Metas { get; private set; }

        /// <summary>
        /// The lists are stored by reference, not copied, so changes the caller makes afterwards
        /// appear when the command is serialized.
        /// </summary>
        public ChangeMetadata(string tmName, List<int> legacyIDs, List<MetaToChange> metas)
        {
            CommandName = "ChangeMetadata";
            TranslationMemoryName = tmName;
            LegacyIDs = legacyIDs;
            Metas = metas;
        }

        public class MetaToChange
        {
            [JsonProperty("key")]
            public string Key { get; private set; }
            [JsonProperty("type")]
            public MetaItem.MetaType Type { get; private set; }
            [JsonProperty("value")]
            public object Value { get; private set; }
            [JsonProperty("custom")]
            public bool IsCustom { get; private set; }

            public MetaToChange(string key, MetaItem.MetaType type, object value, bool custom)
            {
                Key = key;
                Type = type;
                Value = value;
                IsCustom = custom;
            }
        }
    }
}
