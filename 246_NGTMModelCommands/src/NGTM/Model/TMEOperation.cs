using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    /// <summary>
    /// One editing operation of a commit: insert or update (with an entry), delete, replace all,
    /// tag removal or metadata change, over its scope.
    /// </summary>
    public class TMEOperation
    {
        [JsonProperty("type")]
        public OperationType Type { get; private set; }
        [JsonProperty("scope")]
        public OperationScope Scope { get; private set; }
        [JsonProperty("entry", NullValueHandling = NullValueHandling.Ignore)]
        public Entry Entry { get; private set; }
        [JsonProperty("replaceAllType", NullValueHandling = NullValueHandling.Ignore)]
        public ReplaceAllTypes? ReplaceAllType { get; private set; }
        [JsonProperty("whatToReplace", NullValueHandling = NullValueHandling.Ignore)]
        public string WhatToReplace { get; private set; }
        [JsonProperty("replacement", NullValueHandling = NullValueHandling.Ignore)]
        public string Replacement { get; private set; }
        [JsonProperty("caseSensitive")]
        public bool CaseSensitive { get; private set; }
        [JsonProperty("onlyWholeWords")]
        public bool OnlyWholeWords { get; private set; }
        [JsonProperty("tagRemoveType", NullValueHandling = NullValueHandling.Ignore)]
        public TagRemoveTypes? TagRemoveType { get; private set; }
        [JsonProperty("tagName", NullValueHandling = NullValueHandling.Ignore)]
        public string TagName { get; private set; }
        [JsonProperty("metas", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, MetaItem> Metas { get; private set; }

        public TMEOperation(OperationScope scope)
        {
            Type = OperationType.Delete;
            Scope = scope;
        }

        /// <summary>
        /// An insert when the entry has no ID yet, else an update.
        /// </summary>
        public TMEOperation(OperationScope scope, Entry entry) : this(scope)
        {
            Type = OperationType.Upsert;
            Entry = entry;
        }

        public TMEOperation(OperationScope scope, ReplaceAllTypes replaceAllType, string whatToReplace, string replacement, bool caseSensitive, bool onlyWholeWords) : this(scope)
        {
            Type = OperationType.ReplaceAll;
            ReplaceAllType = replaceAllType;
            WhatToReplace = whatToReplace;
            Replacement = replacement;
            CaseSensitive = caseSensitive;
            OnlyWholeWords = onlyWholeWords;
        }

        public TMEOperation(OperationScope scope, TagRemoveTypes tagRemoveType, string tagName) : this(scope)
        {
            Type = OperationType.RemoveTags;
            TagRemoveType = tagRemoveType;
            TagName = tagName;
        }

        public TMEOperation(OperationScope scope, Dictionary<string, MetaItem> metas) : this(scope)
        {
            Type = OperationType.SetMetaData;
            Metas = metas;
        }

        public enum OperationType { Delete, Upsert, ReplaceAll, RemoveTags, SetMetaData }

        public enum ReplaceAllTypes { Source, Target, Both }

        public enum TagRemoveTypes { AllTags, IgnorePositionCountAllTags, SpecificTag, SpecificTagIgnorePositionCount }
    }
}
