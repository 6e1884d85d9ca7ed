/*
 * Describes the telemetry event for a preview tool opening a document, sending a fixed measurement
 * type with the tool id, the tool name and a document id hash.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// Telemetry event for Preview tool opening a document
    /// </summary>
    public class PreviewToolOpenDocumentEvent : ITelemetryEvent
    {
        public string EventName => "Controls.PreviewTool.OpenDocument";
        public string PreviewToolId { get; set; }
        public string PreviewToolName { get; set; }
        /// <summary>
        /// Sent as given; the dictionary is rebuilt from the current property values each time
        /// OptionalProperties is read.
        /// </summary>
        public string DocumentIdHash { get; set; }

        /// <summary>
        /// Returns the optional properties
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
                {
                    { "MeasurementType", "previewtool.document.open" },
                    { "PreviewToolId", PreviewToolId },
                    { "PreviewToolName", PreviewToolName },
                    { "DocumentIdHash", DocumentIdHash }
                };
    }
}
