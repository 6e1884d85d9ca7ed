/*
 * Telemetry event named TMEditor.SortOrderChanged that reports one property, CurrentValue.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class SortOrderChangedEvent : ITelemetryEvent
    {
        public string CurrentValue { get; set; }

        public string EventName
        {
            get { return "TMEditor.SortOrderChanged"; }
        }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                // Rebuilt on every read from the current CurrentValue. An unset value is sent as
                // null under the key.
                return new Dictionary<string, string>() { { "CurrentValue", this.CurrentValue } };
            }
        }
    }
}
