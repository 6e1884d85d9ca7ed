/*
 * Monthly telemetry measurement of machine translation, sending the enabled plugin id, or null,
 * with a fixed MeasurementType of "machinetranslation.monthlydata".
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Project.Telemetry
{
    public class MonthlyMachineTranslationMeasurementEvent : ITelemetryEvent
    {
        public string EventName => "Project.Logic.MonthlyMachineTranslationMeasurement";
        public string? EnabledPluginId { get; set; }
        public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
        {
            { "MeasurementType", "machinetranslation.monthlydata" },
            { nameof(EnabledPluginId), EnabledPluginId },
        };
    }
}
