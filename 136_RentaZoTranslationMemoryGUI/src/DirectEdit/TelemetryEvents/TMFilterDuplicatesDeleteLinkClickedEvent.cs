/*
 * Telemetry event with the fixed name TMFilterDuplicates.DeleteLinkClicked and no extra data.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class TMFilterDuplicatesDeleteLinkClickedEvent : ITelemetryEvent
    {
        public string EventName
        {
            get { return "TMFilterDuplicates.DeleteLinkClicked"; }
        }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            // Gives null rather than an empty dictionary.
            get { return null; }
        }
    }
}
