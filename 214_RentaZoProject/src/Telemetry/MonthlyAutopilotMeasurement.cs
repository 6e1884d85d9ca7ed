/*
 * Monthly telemetry measurement with three project counts: projects created from a template,
 * projects with autopilot turned off and projects with auto actions turned off. Each count is sent
 * as its decimal string under its own property name, so an unset count is reported as "0".
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Project.Telemetry
{
    public class MonthlyAutopilotMeasurement : ITelemetryEvent
    {
        public string EventName => "Project.MonthlyAutopilotMeasurement";
        public int NumberOfProjectsCreatedFromTemplate { get; init; }
        public int NumberOfProjectsWithAutopilotTurnedOff { get; init; }
        public int NumberOfProjectsWithAutoActionsTurnedOff { get; init; }
        public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
        {
            { nameof(NumberOfProjectsCreatedFromTemplate), NumberOfProjectsCreatedFromTemplate.ToString() },
            { nameof(NumberOfProjectsWithAutopilotTurnedOff), NumberOfProjectsWithAutopilotTurnedOff.ToString() },
            { nameof(NumberOfProjectsWithAutoActionsTurnedOff), NumberOfProjectsWithAutoActionsTurnedOff.ToString() },
        };
    }
}
