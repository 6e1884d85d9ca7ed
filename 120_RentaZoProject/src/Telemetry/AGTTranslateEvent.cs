/*
 * Records the settings of a desktop pre-translation run as a telemetry event: the scope,
 * match-rate thresholds, hit-count limits and language pair. OptionalProperties turns each setting
 * into a string on every read. Booleans become "True" or "False", and Scope is converted through
 * PreTranslateScopeTelemetry.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Project.Telemetry
{
    class AGTTranslateEvent : ITelemetryEvent
    {
        public string EventName => "AGT_Translate_Desktop";

        public Scope Scope { get; set; }
        public bool IsThereMinimumMatchLimit { get; set; }
        public bool ShouldOverwriteSegmentBelowMatchRate { get; set; }
        public string SourceLangCode { get; set; }
        /// <summary>
        /// Starts as an empty list, so an event with no targets added reports an empty string for
        /// TargetLangCodes.
        /// </summary>
        public List<string> TargetLangCodes { get; set; } = new List<string>();
        public int OverwriteSegmentMatchRateThreshold { get; set; }
        public int FuzzyLookupThreshold { get; set; }
        public int MaxHitCountToSend { get; set; }
        public int MinHitCount { get; set; }
        /// <summary>
        /// SourceLangCode must be set before this is read, because ToString is called on it
        /// directly. Target codes are joined with a comma and no space, so {"de","fr"} gives
        /// "de,fr".
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
        {
            ["IsThereMinimumMatchLimit"] = IsThereMinimumMatchLimit.ToString(),
            ["ShouldOverwriteSegmentBelowMatchRate"] = ShouldOverwriteSegmentBelowMatchRate.ToString(),
            ["SourceLangCode"] = SourceLangCode.ToString(),
            ["TargetLangCodes"] = string.Join(",", TargetLangCodes),
            ["OverwriteSegmentMatchRateThreshold"] = OverwriteSegmentMatchRateThreshold.ToString(),
            ["FuzzyLookupThreshold"] = FuzzyLookupThreshold.ToString(),
            ["MaxHitCountToSend"] = MaxHitCountToSend.ToString(),
            ["MinHitCount"] = MinHitCount.ToString(),
            ["Scope"] = Logic.Telemetry.PreTranslateScopeTelemetry.ConvertPreTranslateScope(Scope)
        };
    }
}
