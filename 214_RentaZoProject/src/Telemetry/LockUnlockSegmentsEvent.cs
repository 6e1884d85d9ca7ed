/*
 * Telemetry event for locking or unlocking segments. It records the app, the scope, whether rows
 * were locked or unlocked, the row condition type, which row-state filters were chosen and the
 * minimum segment length for different-language rows.
 */
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CoreStructures;
using System.Collections.Generic;
using RentaZo.Project.Logic.Telemetry;

namespace RentaZo.Project.Telemetry
{
    public class LockUnlockSegmentsEvent : ITelemetryEvent
    {
        public string EventName => "LockUnlockSegmentsEvent";
        public string? AppName { get; init; }
        /// <summary>
        /// Reported with plain ToString, so the enum member name is sent, while the statistics
        /// event runs Scope through ScopeTelemetry.ConvertScope instead.
        /// </summary>
        public Scope Scope { get; init; }
        public bool LockSegments { get; init; } = false;
        public LockUnlockRowConditionTypes LockUnlockRowConditionType { get; init; }
        public bool TranslatorConfirmedRows { get; init; } = false;
        public bool Reviewer1ConfirmedRows { get; init; } = false;
        public bool Reviewer2ConfirmedRows { get; init; } = false;
        public bool RepetitionRows { get; init; } = false;
        public bool NonRepetitionRows { get; init; } = false;
        public bool PreTranslatedRows { get; init; } = false;
        /// <summary>
        /// An unset length is reported as "0", and unset flags as "False".
        /// </summary>
        public int DifferentLanguageMinSegmentLength { get; init; } = 0;

        /// <summary>
        /// Every value except AppName is converted to a string, so AppName is the only entry that
        /// can be null.
        /// </summary>
        public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
        {
            { nameof(AppName), AppName },
            { nameof(Scope), Scope.ToString() },
            { nameof(LockSegments), LockSegments.ToString() },
            { nameof(LockUnlockRowConditionType), LockUnlockRowConditionType.ToString() },
            { nameof(TranslatorConfirmedRows), TranslatorConfirmedRows.ToString() },
            { nameof(Reviewer1ConfirmedRows), Reviewer1ConfirmedRows.ToString() },
            { nameof(Reviewer2ConfirmedRows), Reviewer2ConfirmedRows.ToString() },
            { nameof(RepetitionRows), RepetitionRows.ToString() },
            { nameof(NonRepetitionRows), NonRepetitionRows.ToString() },
            { nameof(PreTranslatedRows), PreTranslatedRows.ToString() },
            { nameof(DifferentLanguageMinSegmentLength), DifferentLanguageMinSegmentLength.ToString() },
        };


    }
}
