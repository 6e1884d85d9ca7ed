using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// Telemetry event sent when the EuroTermBank is disabled - either due to an update that removed it, or 
    /// because the service itself was shut down. Used for cleanup purposes.
    /// </summary>
    class EuroTermBankDisabledEvent : ITelemetryEvent
    {
        /// <summary>
        /// Name of this event.
        /// </summary>
        public string EventName => "EuroTermBank_Disabled";

        /// <summary>
        /// None
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
