using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// Telemetry event for TM Editor ribbon clicked
    /// </summary>
    class TMEditorRibbonClickedEvent : ITelemetryEvent
    {
        /// <summary>
        /// Telemetry event name, defined by the client
        /// </summary>
        public string EventName => "TMEditor.Ribbon.$" + RibbonItemName + "Clicked";

        /// <summary>
        /// Name of the clicked ribbon item
        /// </summary>
        public string RibbonItemName { get; set; }

        /// <summary>
        /// there are no optional properties
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
