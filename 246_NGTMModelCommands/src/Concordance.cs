using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Searches a translation memory for texts.
    /// </summary>
    public class Concordance
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("texts")]
        public List<string> Texts { get; private set; }
        [JsonProperty("reverse")]
        public bool Reverse { get; private set; }
        [JsonProperty("caseSensitive")]
        public bool CaseSensitive { get; private set; }
        [JsonProperty("numericEquivalence")]
        public bool NumericEquivalence { get; private set; }
        [JsonProperty("limit")]
        public int Limit { get; private set; }
        [JsonProperty("targetFilterStrings")]
        public List<string> TargetFilterStrings { get; private set; }
        [JsonProperty("sortParams")]
        public SortParams SortParams { get; private set; }
        [JsonProperty("transSettings")]
        public ConcTransSettings TransSettings { get; private set; }
        [JsonProperty("searchMode")]
        public string SearchMode { get; private set; }

        public Concordance(string tmName, List<string> texts, bool reverse, bool caseSensitive, bool numericEquivalence, int limit,
            List<string> targetFilterStrings, SortParams sortParams, ConcTransSettings transSettings, string searchMode)
        {
            CommandName = "Concordance";
            TranslationMemoryName = tmName;
            Texts = texts;
            Reverse = reverse;
            CaseSensitive = caseSensitive;
            NumericEquivalence = numericEquivalence;
            Limit = limit;
            TargetFilterStrings = targetFilterStrings;
            SortParams = sortParams;
            TransSettings = transSettings;
            SearchMode = searchMode;
        }
    }
}
