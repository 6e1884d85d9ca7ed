/*
 * Telemetry event for creating an LQA statistics report, reporting word count mode, scope,
 * grouping and source along with two flags.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Telemetry;

public class CreateLqaStatisticsReportEvent : ITelemetryEvent
{
    public string EventName => "LqaStatisticsReportCreationEvent";
    public string? WordCountMode { get; init; }
    public string? Scope { get; init; }
    public string? Grouping { get; init; }
    public bool ShowResultsForEachFile { get; init; }
    public bool WorkOnViews { get; init; }
    public string? Source { get; init; }

    /// <summary>
    /// The booleans are sent through ToString, so they appear as "True" or "False" rather than as
    /// typed values.
    /// </summary>
    public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
    {
        { nameof(WordCountMode), WordCountMode },
        { nameof(Scope), Scope },
        { nameof(Grouping), Grouping },
        { nameof(ShowResultsForEachFile), ShowResultsForEachFile.ToString() },
        { nameof(WorkOnViews), WorkOnViews.ToString() },
        { nameof(Source), Source },
    };
}
