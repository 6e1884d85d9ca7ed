/*
 * Reports a telemetry event when the find-and-replace find mode changes, carrying the new mode as
 * its only optional property.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    class FindReplaceSwitchFindModeEvent : ITelemetryEvent
    {
        public string EventName => "TMEditor.FindAndReplace.SwitchFindMode";
        
        public string NewMode { get; set; }

        /// <summary>
        /// Builds a new dictionary on each read, so it reports NewMode's current value, including
        /// null.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties =>
            new Dictionary<string, string>
            {
                {nameof(NewMode), NewMode}
            };
    }
}
