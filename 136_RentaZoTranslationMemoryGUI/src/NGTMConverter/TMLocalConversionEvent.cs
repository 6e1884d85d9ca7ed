/*
 * Telemetry event for one local TM conversion, whose properties report the location, the success
 * flag and the elapsed time.
 */
using System.Collections.Generic;
using System.Globalization;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.TranslationMemory.GUI.NGTMConverter
{
    internal class TMLocalConversionEvent : ITelemetryEvent
    {
        public string EventName { get; } = "TM.ConversionEvent";

        public bool IsSuccess { get; set; }

        public double ElapsedMilliseconds { get; set; }

        /// <summary>
        /// The dictionary is rebuilt on each read, so it shows the values set after construction,
        /// and the invariant culture always writes the time with a dot, such as "1532.5".
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
        {
            { "TMLocation", TMLocation},
            { "Success", IsSuccess ? "True" : "False"},
            { "ElapsedMillisecs", ElapsedMilliseconds.ToString(CultureInfo.InvariantCulture)}
        };

        public string TMLocation { get; set; } = "Local";

    }
}
