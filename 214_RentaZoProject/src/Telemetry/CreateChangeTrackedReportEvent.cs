/*
 * Telemetry event for creating a change-tracked report. Its three init-only values are reported
 * under their own property names, and any that are unset are sent as null.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project.Telemetry;

public class CreateChangeTrackedReportEvent : ITelemetryEvent
{
    public string EventName => "ChangeTrackedReportCreationEvent";
    public string? ComparedVersions { get; init; }
    public string? ReportGrouping { get; init; }
    public string? Source { get; init; }
    

    public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
    {
        { nameof(ComparedVersions), ComparedVersions },
        { nameof(ReportGrouping), ReportGrouping },
        { nameof(Source), Source },
    };
}
