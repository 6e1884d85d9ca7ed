using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// telemetry event for the "Customize appearance" button or context menu item
    /// </summary>
    class CustomizeAppearanceEvent : ITelemetryEvent
    {
        /// <summary>
        /// event name
        /// </summary>
        public string EventName => "CustomizeAppearance_ButtonOrContext";

        /// <summary>
        /// no extra properties
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
