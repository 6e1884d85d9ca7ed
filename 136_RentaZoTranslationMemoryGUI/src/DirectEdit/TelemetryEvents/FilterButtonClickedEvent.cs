/*
 * Telemetry event with the fixed name TMEditor.FilterButtonClicked and no extra data.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class FilterButtonClickedEvent : ITelemetryEvent
    {
        public string EventName
        {
            get { return "TMEditor.FilterButtonClicked"; }
        }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            // Gives null rather than an empty dictionary.
            get { return null; }
        }
    }
}
