/*
 * Telemetry event for creating a reviewer change report, reporting the grouping and user options,
 * tag weights, document flags, target language and source. Enum values are sent by name through
 * ToString.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Telemetry;

internal class CreateReviewerChangeReportEvent : ITelemetryEvent
{
    public string EventName => "ReviewerChangeReportCreationEvent";

    public ReviewerChangeReportCreationSettings.GroupingOption Grouping { get; set; }
    public ReviewerChangeReportCreationSettings.UsersToIncludeOption UsersToInclude { get; set; }
    public string[]? Users { get; set; }
    public float CharWeightOfTag { get; set; }
    public float WordWeightOfTag { get; set; }
    public bool IncludeDocsWithoutChange { get; set; }
    public bool CreateSeperateForEachDoc { get; set; }
    public string? TargetLanguageCode { get; set; }
    public string? Source { get; set; }

    /// <summary>
    /// Grouping is sent under the key "GroupingOption". Users are joined with a comma and a space,
    /// so ["a", "b"] becomes "a, b", while a null array stays null. A null TargetLanguageCode is
    /// reported as "all project languages" instead of null.
    /// </summary>
    public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
    {
        { "GroupingOption", Grouping.ToString() },
        { nameof(UsersToInclude), UsersToInclude.ToString() },
        { nameof(Users), Users is not null ? string.Join(", ", Users) : null },
        { nameof(CharWeightOfTag), CharWeightOfTag.ToString() },
        { nameof(WordWeightOfTag), WordWeightOfTag.ToString() },
        { nameof(IncludeDocsWithoutChange), IncludeDocsWithoutChange.ToString() },
        { nameof(CreateSeperateForEachDoc), CreateSeperateForEachDoc.ToString() },
        { nameof(TargetLanguageCode), TargetLanguageCode ?? "all project languages" },
        { nameof(Source), Source },
    };
}
