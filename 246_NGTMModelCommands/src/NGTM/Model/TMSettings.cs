using Newtonsoft.Json;

namespace NGTM.Model
{
    /// <summary>
    /// How a lookup runs: how many hits at most, the lowest match rate (percent) a hit needs, tag
    /// strictness, best hit only, reverse lookup.
    /// </summary>
    public class TMSettings
    {
        [JsonProperty("hitLimit")]
        public uint HitLimit { get; private set; }
        [JsonProperty("matchThreshold")]
        public uint MatchThreshold { get; private set; }
        [JsonProperty("matchThresholdPretranslate")]
        public uint? MatchThresholdPretranslate { get; private set; }
        [JsonProperty("tagStrictness")]
        public TagStrictness InlineTagStrictness { get; private set; }
        [JsonProperty("bestOnly")]
        public bool BestOnly { get; private set; }
        [JsonProperty("unambiguityCheck")]
        public bool? UnambiguityCheck { get; private set; }
        [JsonProperty("isForPackageCreation")]
        public bool? IsForPackageCreation { get; private set; }
        [JsonProperty("reportExactMatchIfNumbersReplaced")]
        public bool? ReportExactMatchIfNumbersReplaced { get; private set; }
        [JsonProperty("adjustFuzzyHits")]
        public bool? AdjustFuzzyHits { get; private set; }
        [JsonProperty("reverseLookup")]
        public bool? ReverseLookup { get; private set; }
        [JsonProperty("simplifiedSpectreProcessing")]
        public bool SimplifiedSpectreProcessing { get; private set; }

        public TMSettings(uint hitLimit, uint matchThreshold, uint? matchThresholdPretranslate, TagStrictness tagStrictness, bool bestOnly, bool? unambiguityCheck,
            bool? isForPackageCreation, bool? reportExactMatchIfNumbersReplaced, bool? adjustFuzzyHits, bool? reverseLookup, bool simplifiedSpectreProcessing,
            object lscSettings, object filterSettings)
        {
            HitLimit = hitLimit;
            MatchThreshold = matchThreshold;
            MatchThresholdPretranslate = matchThresholdPretranslate;
            InlineTagStrictness = tagStrictness;
            BestOnly = bestOnly;
            UnambiguityCheck = unambiguityCheck;
            IsForPackageCreation = isForPackageCreation;
            ReportExactMatchIfNumbersReplaced = reportExactMatchIfNumbersReplaced;
            AdjustFuzzyHits = adjustFuzzyHits;
            ReverseLookup = reverseLookup;
            SimplifiedSpectreProcessing = simplifiedSpectreProcessing;
        }

        public enum TagStrictness
        {
            StrictAll,
            StrictInlineOnly,
            StrictNone
        }
    }
}
