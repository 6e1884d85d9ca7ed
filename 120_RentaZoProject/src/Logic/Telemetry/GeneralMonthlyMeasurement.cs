/*
 * Describes a monthly general-usage telemetry event whose measured values are all held as strings,
 * apart from one string array. The event is exposed through ITelemetryEvent as a fixed event name
 * plus a property dictionary. A caller fills the properties and then reads OptionalProperties.
 * That dictionary is rebuilt on every read, so any later change to a property shows up in the next
 * read.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.Logic.Telemetry
{
    public class GeneralMonthlyMeasurement : ITelemetryEvent
    {
        public string EventName => "Project.GeneralMonthlyMeasurement";

        public string AntidoteInstalled { get; set; }
        public string ProjectsCreatedWithEnglishTargetLang { get; set; }
        public string ProjectsCreatedWithFrenchTargetLang { get; set; }
        /// <summary>
        /// Kept as an array rather than a string, and flattened into one value only when
        /// OptionalProperties is read.
        /// </summary>
        public string[] TerminologyPlugins { get; set; }
        public string CheckGrammarAsYouType { get; set; }
        public string CheckGrammarWithSpelling { get; set; }
        public string RegexAssistantCustomRegexCount { get; set; }
        public string RegexAssistantCustomLabelCount { get; set; }

        /// <summary>
        /// Each read adds the constant MeasurementType tag next to the measured values.
        /// TerminologyPlugins is joined with ", ": {"A","B"} becomes "A, B", and a null array
        /// becomes an empty string. Every other value is passed through unchanged, including null.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>()
        {
            ["MeasurementType"] = "general.monthlydata",
            ["AntidoteInstalled"] = AntidoteInstalled,
            ["ProjectsCreatedWithEnglishTargetLang"] = ProjectsCreatedWithEnglishTargetLang,
            ["ProjectsCreatedWithFrenchTargetLang"] = ProjectsCreatedWithFrenchTargetLang,
            ["TerminologyPlugins"] = string.Join(", ", TerminologyPlugins ?? Array.Empty<string>()),
            ["CheckGrammarAsYouType"] = CheckGrammarAsYouType,
            ["CheckGrammarWithSpelling"] = CheckGrammarWithSpelling,
            ["RegexAssistantCustomRegexCount"] = RegexAssistantCustomRegexCount,
            ["RegexAssistantCustomLabelCount"] = RegexAssistantCustomLabelCount,
        };
    }
}
