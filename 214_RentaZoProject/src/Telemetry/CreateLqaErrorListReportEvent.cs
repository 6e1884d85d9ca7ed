/*
 * Telemetry event for creating an LQA error list report. It sends scope, mode, format and source
 * as init-only strings under their property names, with null for any value left unset.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Telemetry;

public class CreateLqaErrorListReportEvent : ITelemetryEvent
{
    public string EventName => "LqaErrorListReportCreationEvent";
    public string? Scope { get; init; }
    public string? ReportMode { get; init; }
    public string? ReportFormat { get; init; }
    public string? Source { get; init; }

    public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
    {
        { nameof(Scope), Scope },
        { nameof(ReportMode), ReportMode },
        { nameof(ReportFormat), ReportFormat },
        { nameof(Source), Source },
    };
}
