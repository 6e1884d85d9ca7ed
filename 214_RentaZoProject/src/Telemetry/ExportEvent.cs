/*
 * Telemetry event for an export, reporting segment, word and character counts, the export mode,
 * the target language code and the target file extension.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Project.Telemetry
{
    internal class ExportEvent : ITelemetryEvent
    {
        public string EventName => "Export_Event";
        public int SegmentsCount { get; set; }
        public int WordsCount { get; set; }
        public int CharactersCount { get; set; }
        /// <summary>
        /// The defaults mean an event with nothing set still reports mode Normal, counts of "0" and
        /// empty strings for the language and extension, never null.
        /// </summary>
        public ExportModes ExportMode { get; set; } = ExportModes.Normal;
        public string TargetLanguageCode { get; set; } = "";
        public string TargetFileExtension { get; set; } = "";
        /// <summary>
        /// Every key is written out literally instead of with nameof, so renaming a property does
        /// not change the reported key.
        /// </summary>
        public IReadOnlyDictionary<string, string?> OptionalProperties => new Dictionary<string, string?>
        {
            { "SegmentsCount", SegmentsCount.ToString() },
            { "WordsCount", WordsCount.ToString() },
            { "CharactersCount", CharactersCount.ToString() },
            { "ExportMode", ExportMode.ToString() },
            { "TargetLanguageCode", TargetLanguageCode.ToString() },
            { "TargetFileExtension", TargetFileExtension.ToString() },
        };
    }
}
