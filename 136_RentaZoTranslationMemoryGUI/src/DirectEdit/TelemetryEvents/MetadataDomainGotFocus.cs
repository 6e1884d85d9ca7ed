/*
 * Telemetry event with the fixed name TMEditor.MetadataDomainGotFocus and no extra data.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class MetadataDomainGotFocus : ITelemetryEvent
    {
        public string EventName
        {
            get { return "TMEditor.MetadataDomainGotFocus"; }
        }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            // Gives null rather than an empty dictionary.
            get { return null; }
        }
    }
}
