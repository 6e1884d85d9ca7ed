using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.CommonControls.Telemetry
{
    /// <summary>
    /// Usage event: a built-in regex picked from the library, by its name key (in no part of the first commit).
    /// </summary>
    public class RegexAssistantBuiltInRegexSelectedEvent : ITelemetryEvent
    {
        public string EventName => "RegexAssistant.BuiltInRegexSelected";

        public string RegexName { get; set; }

        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string> { ["RegexName"] = RegexName };
    }
}
