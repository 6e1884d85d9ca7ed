/*
 * Describes one TM creation as a telemetry event named TM.CreationEvent, with the engine type,
 * language pair, TM option flags, elapsed time and outcome.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;
using System.Globalization;

namespace RentaZo.TranslationMemory
{
    class TMCreationEvent : ITelemetryEvent
    {
        public string EventName => "TM.CreationEvent";
        public bool IsSuccess { get; set; }
        public double ElapsedMilliseconds { get; set; }
        public string TMEngineType { get; set; }
        public string SourceLangCode { get; set; }
        public string TargetLangCode { get; set; }
        public bool UseContext { get; set; }
        public bool AllowReverseLookup { get; set; }
        public bool AllowMultipleTranslations { get; set; }
        public bool IceSpice { get; set; }
        /// <summary>
        /// Builds a new dictionary on each read, so it reflects the property values at that moment.
        /// Flags become "True" or "False" and the outcome becomes "success" or "fail". The elapsed
        /// time is formatted with the invariant culture, so 12.5 is always written "12.5" and never
        /// "12,5", and it is stored under the key ElapsedMillisecs rather than the property name.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties =>
            new Dictionary<string, string>()
            {
                { "TMEngineType", this.TMEngineType },
                { "SourceLangCode", this.SourceLangCode },
                { "TargetLangCode", this.TargetLangCode },
                { "UseContext", this.UseContext ? "True" : "False" },
                { "AllowReverseLookup", this.AllowReverseLookup ? "True" : "False" },
                { "AllowMultipleTranslations", this.AllowMultipleTranslations ? "True" : "False" },
                { "IceSpice", this.IceSpice ? "True" : "False" },
                { "ElapsedMillisecs", this.ElapsedMilliseconds.ToString(CultureInfo.InvariantCulture) },
                { "Success", this.IsSuccess ? "success" : "fail" },
            };
    }
}
