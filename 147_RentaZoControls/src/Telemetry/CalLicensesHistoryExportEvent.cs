using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// Telemetry event for exporting the license history
    /// </summary>
    class CalLicensesHistoryExportEvent : ITelemetryEvent
    {
        /// <summary>
        /// event name
        /// </summary>
        public string EventName => "LicenseHistoryExport";

        /// <summary>
        /// No additional properties
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
