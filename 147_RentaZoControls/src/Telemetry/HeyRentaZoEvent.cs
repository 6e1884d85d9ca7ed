using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// Telemetry event for the HeyRentaZo dictation
    /// </summary>
    class HeyRentaZoEvent : ITelemetryEvent
    {
        /// <summary>
        /// Telemetry event name
        /// </summary>
        public string EventName => "HeyRentaZo_Dictation";

        /// <summary>
        /// there are no optional properties
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
