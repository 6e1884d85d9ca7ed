/*
 * Telemetry event for creating statistics, recording the scope, counting options, repetition and
 * TM flags, and where the run was started. Values are set once at initialization, and every flag
 * is sent as "True" or "False".
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Project.Logic.Telemetry;

namespace RentaZo.Project.Telemetry;

public class CreateStatisticsEvent : ITelemetryEvent
{
    /// <summary>
    /// Reported as the StartedFrom value whenever the statistics were created from a template.
    /// </summary>
    private const string CreatedFromTemplateValue = "template";

    public string EventName => "CreateStatisticsEvent";
    public string? SourceApplication { get; init; }
    public Scope Scope { get; init; }
    public bool Homogeneity { get; init; }
    public string? TagWordWeight { get; init; }
    public string? TagCharWeight { get; init; }
    /// <see cref="WordCountModes"/>
    public short WordCountMode { get; init; }
    public bool DisableCrossFileRepetition { get; init; }
    public bool IncludeLockedRows { get; init; }
    public bool IncludeSpacesInCharCount { get; init; }
    public bool RepetitionPreferenceOver100 { get; init; }
    public bool UseTmsAndCorpora { get; init; }
    public bool AnalysisBySourceTMs { get; init; }
    public bool CreatedByPreTranslate { get; init; }
    public bool CreatedFromTemplate { get; init; }
    public bool CreateAnalysisReportIncludingMTCounts { get; init; }

    public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
    {
        { nameof(Scope), ScopeTelemetry.ConvertScope(Scope) },
        { nameof(Homogeneity), Homogeneity.ToString() },
        { nameof(TagWordWeight), TagWordWeight },
        { nameof(TagCharWeight), TagCharWeight },
        { nameof(WordCountMode), WordCountModes.GetWordCountModeString(WordCountMode) },
        { nameof(DisableCrossFileRepetition), DisableCrossFileRepetition.ToString() },
        { nameof(IncludeLockedRows), IncludeLockedRows.ToString() },
        { nameof(IncludeSpacesInCharCount), IncludeSpacesInCharCount.ToString() },
        { nameof(RepetitionPreferenceOver100), RepetitionPreferenceOver100.ToString() },
        { nameof(UseTmsAndCorpora), UseTmsAndCorpora.ToString() },
        { nameof(AnalysisBySourceTMs), AnalysisBySourceTMs.ToString() },
        { nameof(CreatedByPreTranslate), CreatedByPreTranslate.ToString() },
        { "StartedFrom", CreatedFromTemplate ? CreatedFromTemplateValue : SourceApplication },
        { nameof(CreateAnalysisReportIncludingMTCounts), CreateAnalysisReportIncludingMTCounts.ToString() },
    };
}
