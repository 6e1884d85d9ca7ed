/*
 * Telemetry event for adding a target language to a project. It reports the hashed project id and
 * the language pair, with a fixed MeasurementType of "project.addtargetlang".
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Project.Telemetry
{
    public class AddProjectTargetLanguageEvent : ITelemetryEvent
    {
        public string EventName => "Project.TargetLanguage.Added";
        public string? ProjectIdHash { get; set; }
        public string? SourceLanguage { get; set; }
        public string? TargetLanguage { get; set; }
        /// <summary>
        /// A new dictionary is built on each read, so it always shows the property values current
        /// at that moment.
        /// </summary>
        public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
        {
            { "MeasurementType", "project.addtargetlang" },
            { "ProjectIdHash", ProjectIdHash },
            { "SourceLanguage", SourceLanguage },
            { "TargetLanguage", TargetLanguage },
        };
    }
}
