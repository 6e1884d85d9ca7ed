using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.CommonControls.Telemetry
{
    /// <summary>
    /// Usage event: the regex assistant opened from a regex box, with the box's location key (in no part of the first commit).
    /// </summary>
    public class RegexAssistantDialogOpenedEvent : ITelemetryEvent
    {
        public string EventName => "RegexAssistant.DialogOpened";

        public string Location { get; set; }

        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string> { ["Location"] = Location };
    }
}
