/*
 * Telemetry event with the fixed name TMEditor.FilterWindow.CustomFieldsClicked and no extra data.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class TMEditorFilterWindowCustomFieldsClickedEvent : ITelemetryEvent
    {
        public string EventName
        {
            get { return "TMEditor.FilterWindow.CustomFieldsClicked"; }
        }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                // Gives null rather than an empty dictionary of properties.
                return null;
            }
        }
    }
}
