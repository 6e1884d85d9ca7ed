/*
 * Telemetry event with the fixed name TMEditor.ShowAllButtonClicked and no extra data.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class ShowAllButtonClickedEvent : ITelemetryEvent
    {
        public string EventName
        {
            get { return "TMEditor.ShowAllButtonClicked"; }
        }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            // Gives null rather than an empty dictionary.
            get { return null; }
        }
    }
}
