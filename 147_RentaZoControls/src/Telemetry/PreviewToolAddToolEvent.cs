/*
 * Describes the telemetry event for adding a preview tool, sending a fixed measurement type plus
 * the tool's id and name as properties.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// Telemetry event for Preview tool adding event
    /// </summary>
    class PreviewToolAddToolEvent : ITelemetryEvent
    {
        public string EventName => "Controls.PreviewTool.AddTool";
        /// <summary>
        /// Set both properties before reading OptionalProperties, which builds a new dictionary
        /// from their current values on each read.
        /// </summary>
        public string PreviewToolId { get; set; }
        public string PreviewToolName { get; set; }

        /// <summary>
        /// Returns the optional properties
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
                {
                    { "MeasurementType", "previewtool.add" },
                    { "PreviewToolId", PreviewToolId },
                    { "PreviewToolName", PreviewToolName }
                };
    }
}
