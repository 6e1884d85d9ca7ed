/*
 * Telemetry event with the fixed name TMFilterDuplicates.AddLinkClicked and no extra data.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class TMFilterDuplicatesAddLinkClickedEvent : ITelemetryEvent
    {
        public string EventName
        {
            get { return "TMFilterDuplicates.AddLinkClicked"; }
        }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            // Gives null rather than an empty dictionary.
            get { return null; }
        }
    }
}
