/*
 * Describes one document import for telemetry under the event name Document.Import, with every
 * detail held as a string and exposed through OptionalProperties.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.DocConverterFramework.Import
{
    public class DocumentImportEvent : ITelemetryEvent
    {
        public string EventName => "Document.Import";
        public string FileExtension { get; set; }
        public string LogicalFilterName { get; set; }
        public string NotDefaultFilterUsed { get; set; }
        public string CustomFilterConfigUsed { get; set; }
        public string IsReimport { get; set; }
        public string IsLocalProject { get; set; }
        public string ImportSource { get; set; }
        public string ProjectIdHash { get; set; }
        public string SourceLanguage { get; set; }
        public string TargetLanguage { get; set; }
        /// <summary>
        /// Counts and flags, such as this one and IsReimport, are strings, so callers format them
        /// before setting them.
        /// </summary>
        public string NumberOfSegments { get; set; }

        /// <summary>
        /// Builds a new dictionary on each read, so it reflects the current property values. It has
        /// twelve keys, with MeasurementType fixed to document.import, and null properties are kept
        /// as null values.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties =>
            new Dictionary<string, string>
            {
                ["MeasurementType"] = "document.import",
                ["FileExtension"] = FileExtension,
                ["LogicalFilterName"] = LogicalFilterName,
                ["NotDefaultFilterUsed"] = NotDefaultFilterUsed,
                ["CustomFilterConfigUsed"] = CustomFilterConfigUsed,
                ["IsReimport"] = IsReimport,
                ["IsLocalProject"] = IsLocalProject,
                ["ImportSource"] = ImportSource,
                ["ProjectIdHash"] = ProjectIdHash,
                ["SourceLanguage"] = SourceLanguage,
                ["TargetLanguage"] = TargetLanguage,
                ["NumberOfSegments"] = NumberOfSegments
            };
    }
}
