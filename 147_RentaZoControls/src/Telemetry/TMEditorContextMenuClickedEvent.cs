using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// Telemetry event for TM Editor context menu clicked
    /// </summary>
    class TMEditorContextMenuClickedEvent : ITelemetryEvent
    {
        /// <summary>
        /// Telemetry event name, defined by the client
        /// </summary>
        public string EventName => "TMEditor.ContextMenu.$" + MenuItemName + "Clicked";

        /// <summary>
        /// Name of the clicked context menu item
        /// </summary>
        public string MenuItemName { get; set; }

        /// <summary>
        /// there are no optional properties
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
