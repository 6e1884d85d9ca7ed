using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.CommonControls.Telemetry
{
    /// <summary>
    /// Usage event: Regexes imported into the library (in no part of the first commit; only the event name is recorded).
    /// </summary>
    public class RegexAssistantImportEvent : ITelemetryEvent
    {
        public string EventName => "RegexAssistant.Import";

        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
