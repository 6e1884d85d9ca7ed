using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// telemetry event for a Discussion topic start event
    /// </summary>
    public class DiscussionTopicEvent : ITelemetryEvent
    {
        /// <summary>
        /// event name
        /// </summary>
        public string EventName => "Controls.Discussion.TopicStarted";

        /// <summary>
        /// no extra properties
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
