/*
 * A telemetry event that records one use of web search. It carries the project hash, the language
 * codes and the provider count, all as strings.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.WebSearch
{
    class WebSearchEvent : ITelemetryEvent
    {
        public string EventName => "TranslationEnvironment.WebSearch";

        public string ProjectIdHash { get; set; }

        public string SourceLangCode { get; set; }

        public string TargetLangCode { get; set; }

        public string ProvidersCount { get; set; }

        /// <summary>
        /// A new dictionary is built on every read, so it shows the property values at that moment.
        /// The MeasurementType entry is fixed.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
        {
            {"MeasurementType","websearch.usage"},
            {"ProjectIdHash", ProjectIdHash},
            {"SourceLangCode", SourceLangCode },
            {"TargetLangCode", TargetLangCode },
            {"ProvidersCount", ProvidersCount}
        };
    }
}
