using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project
{
    /// <summary>
    /// Tracked when the ribbon's do-not-press-this-button command runs (in no part; written from RentaZoAppLevelCommandHandler's call).
    /// </summary>
    internal class DoNotPressThisButtonEvent : ITelemetryEvent
    {
        public string EventName => "DoNotPressThisButton";

        /// <summary>
        /// This event carries no extra properties.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
