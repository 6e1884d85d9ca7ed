using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project
{
    /// <summary>
    /// Tracked when the ribbon's mostly-silent command runs (in no part; written from RentaZoAppLevelCommandHandler's call).
    /// </summary>
    internal class GoSilentEvent : ITelemetryEvent
    {
        public string EventName => "GoSilent";

        /// <summary>
        /// This event carries no extra properties.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
