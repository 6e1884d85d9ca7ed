using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// Telemetry event for opening TM Editor window
    /// </summary>
    public class TMEditorOpenEvent : ITelemetryEvent
    {
        /// <summary>
        /// event name
        /// </summary>
        public string EventName => "TMEditor.OpenEvent";

        /// <summary>
        /// the source where the event should be shown
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// additional properties
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
                {
                    { nameof(Source), Source }
                };
    }
}
