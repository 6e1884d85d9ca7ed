/*
 * Sends the TBPlugin_Lookup telemetry event with the Enabled flag as its only property.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    class TbPluginEvent : ITelemetryEvent
    {
        public string EventName => "TBPlugin_Lookup";
        public bool Enabled { get; set; }

        /// <summary>
        /// The flag is sent as the string "True" or "False".
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
                {
                    { "Enabled", Enabled.ToString() }
                };
    }
}
