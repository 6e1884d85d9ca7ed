/*
 * Telemetry event for project creation. It uses the same hashed id and language keys as the
 * target-language event, but with its own event name and a MeasurementType of "project.create".
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Project.Telemetry
{
    public class ProjectCreateEvent : ITelemetryEvent
    {
        public string EventName => "Project.Create";
        public string? ProjectIdHash { get; set; }
        public string? SourceLanguage { get; set; }
        public string? TargetLanguage { get; set; }
        public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
        {
            { "MeasurementType", "project.create" },
            { "ProjectIdHash", ProjectIdHash },
            { "SourceLanguage", SourceLanguage },
            { "TargetLanguage", TargetLanguage }
        };
    }
}
