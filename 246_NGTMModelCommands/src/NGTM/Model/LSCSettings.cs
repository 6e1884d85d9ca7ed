using Newtonsoft.Json;

namespace NGTM.Model
{
    /// <summary>
    /// Settings of the fragment (LSC) suggestions of a lookup; unset values leave the engine's defaults.
    /// </summary>
    public class LSCSettings
    {
        [JsonProperty("suggest")]
        public bool Suggest { get; private set; }
        [JsonProperty("showShortFragments")]
        public bool? ShowShortFragments { get; private set; }
        [JsonProperty("showRareFragments")]
        public bool? ShowRareFragments { get; private set; }
        [JsonProperty("minLengthWords")]
        public uint? MinLengthWords { get; private set; }
        [JsonProperty("minLengthAlphaChars")]
        public uint? MinLengthAlphaChars { get; private set; }
        [JsonProperty("minLengthAsianChars")]
        public uint? MinLengthAsianChars { get; private set; }
        [JsonProperty("minHitCount")]
        public uint? MinHitCount { get; private set; }

        public LSCSettings(bool suggest, bool? showShortFragments, bool? showRareFragments, uint? minLengthWords, uint? minLengthAlphaChars, uint? minLengthAsianChars, uint? minHitCount)
        {
            Suggest = suggest;
            ShowShortFragments = showShortFragments;
            ShowRareFragments = showRareFragments;
            MinLengthWords = minLengthWords;
            MinLengthAlphaChars = minLengthAlphaChars;
            MinLengthAsianChars = minLengthAsianChars;
            MinHitCount = minHitCount;
        }
    }
}
