/*
 * Telemetry event named TMEditor.SortDimensionChanged that reports the old and new sort dimension
 * as strings.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class SortDimensionChangedEvent : ITelemetryEvent
    {
        public string PreviousValue { get; set; }

        public string CurrentValue { get; set; }

        public string EventName
        {
            get { return "TMEditor.SortDimensionChanged"; }
        }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                // Both keys are present on every read, even when a value is unset and therefore
                // null. The dictionary is rebuilt each time, so it reflects the latest property
                // values.
                return new Dictionary<string, string>()
                {
                    { "PreviousValue", this.PreviousValue },
                    { "CurrentValue", this.CurrentValue }
                };
            }
        }
    }
}
