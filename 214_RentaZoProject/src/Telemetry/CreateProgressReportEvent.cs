/*
 * Telemetry event for creating a progress report. It has the same fields and keys as the
 * post-translation event, without the repetition preference flag; numbers and flags are turned
 * into strings with ToString.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project.Telemetry;

public class CreateProgressReportEvent : ITelemetryEvent
{
    public string EventName => "ProgressReportCreationEvent";

    public string? WordCountMode;
    public double TagWordWeight;
    public double TagCharWeight;
    public bool IncludeSpaces;
    public string? Source;

    public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
    {
        { nameof(WordCountMode), WordCountMode },
        { nameof(TagWordWeight), TagWordWeight.ToString() },
        { nameof(TagCharWeight), TagCharWeight.ToString() },
        { nameof(IncludeSpaces), IncludeSpaces.ToString() },
        { nameof(Source), Source },
    };
}
