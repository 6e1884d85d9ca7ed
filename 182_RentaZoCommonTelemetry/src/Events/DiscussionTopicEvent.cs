using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Common.Telemetry.Events
{
    /// <summary>
    /// Tracked when the user starts a discussion topic; only the event name is recorded.
    /// </summary>
    public class DiscussionTopicEvent : ITelemetryEvent
    {
        public string EventName => "DiscussionTopicStarted";

        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
