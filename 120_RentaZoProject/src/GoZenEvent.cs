using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project
{
    /// <summary>
    /// Tracked when the ribbon's Zen command runs (in no part; written from RentaZoAppLevelCommandHandler's call).
    /// </summary>
    internal class GoZenEvent : ITelemetryEvent
    {
        public string EventName => "GoZen";

        /// <summary>
        /// This event carries no extra properties.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
