using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.CommonControls.Telemetry
{
    /// <summary>
    /// Usage event: Regex library exported (in no part of the first commit; only the event name is recorded).
    /// </summary>
    public class RegexAssistantExportEvent : ITelemetryEvent
    {
        public string EventName => "RegexAssistant.Export";

        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
