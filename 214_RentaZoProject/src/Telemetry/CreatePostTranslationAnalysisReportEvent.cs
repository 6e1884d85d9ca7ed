/*
 * Telemetry event for creating a post-translation analysis report. Its settings are public fields
 * rather than properties, so they can be assigned directly.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project.Telemetry;

public class CreatePostTranslationAnalysisReportEvent : ITelemetryEvent
{
    public string EventName => "PostTranslationReportCreationEvent";

    public string? WordCountMode;
    public double TagWordWeight;
    public double TagCharWeight;
    public bool IncludeSpaces;
    public bool RepetitionPreferenceOver100;
    public string? Source;

    public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
    {
        { nameof(WordCountMode), WordCountMode },
        { nameof(TagWordWeight), TagWordWeight.ToString() },
        { nameof(TagCharWeight), TagCharWeight.ToString() },
        { nameof(IncludeSpaces), IncludeSpaces.ToString() },
        { nameof(RepetitionPreferenceOver100), RepetitionPreferenceOver100.ToString() },
        { nameof(Source), Source },
    };
}
