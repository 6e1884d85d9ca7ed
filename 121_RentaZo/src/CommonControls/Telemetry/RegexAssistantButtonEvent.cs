using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.CommonControls.Telemetry
{
    /// <summary>
    /// Usage event: Regex assistant opened from its button (in no part of the first commit; only the event name is recorded).
    /// </summary>
    public class RegexAssistantButtonEvent : ITelemetryEvent
    {
        public string EventName => "RegexAssistant.Button";

        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
