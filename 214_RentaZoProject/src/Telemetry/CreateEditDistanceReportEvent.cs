/*
 * Telemetry event for creating an edit distance report. It carries the report options as plain
 * strings set by the caller.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project.Telemetry;

public class CreateEditDistanceReportEvent : ITelemetryEvent
{
    public string EventName => "EditDistanceReportCreationEvent";
    public string? Versions { get; set; }
    public string? ShowFileDetails { get; set; }
    public string? WordCountOptions { get; set; }
    public string? DistanceMeasurement { get; set; }
    public string? Source { get; set; }

    public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
    {
        { nameof(Versions), Versions },
        { nameof(ShowFileDetails), ShowFileDetails },
        { nameof(WordCountOptions), WordCountOptions },
        { "DistMeasurement", DistanceMeasurement },
        { nameof(Source), Source },
    };
}
