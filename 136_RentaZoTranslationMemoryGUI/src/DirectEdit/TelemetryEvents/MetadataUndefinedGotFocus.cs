/*
 * Telemetry event with the fixed name TMEditor.Metadata_Undefined_GotFocus and no extra data.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class MetadataUndefinedGotFocus : ITelemetryEvent
    {
        public string EventName
        {
            get { return "TMEditor.Metadata_Undefined_GotFocus"; }
        }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            // Gives null rather than an empty dictionary.
            get { return null; }
        }
    }
}
