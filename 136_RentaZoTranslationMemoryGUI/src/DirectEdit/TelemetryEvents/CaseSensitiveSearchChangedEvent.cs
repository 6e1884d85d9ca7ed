/*
 * Telemetry event named TMEditor.CaseSensitiveSearchChanged that reports one property,
 * CurrentValue.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class CaseSensitiveSearchChangedEvent : ITelemetryEvent
    {
        public string CurrentValue { get; set; }

        public string EventName
        {
            get { return "TMEditor.CaseSensitiveSearchChanged"; }
        }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                // A new dictionary is built on each read, so it holds whatever CurrentValue is at
                // that moment. An unset CurrentValue is stored as a null value under the key.
                return new Dictionary<string, string>() { { "CurrentValue", this.CurrentValue } };
            }
        }
    }
}
