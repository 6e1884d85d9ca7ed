using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// Telemetry event for opening Concordance window
    /// </summary>
    class ConcordanceOpenEvent : ITelemetryEvent
    {
        /// <summary>
        /// event name
        /// </summary>
        public string EventName => "ConcordanceOpenEvent";

        /// <summary>
        /// the source where the event should happen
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
