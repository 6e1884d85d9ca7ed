/*
 * Describes a telemetry event with a fixed name and no extra properties, reported as null.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Project.TabDocuments.Telemetry
{
    internal class DeliverButtonEvent : ITelemetryEvent
    {
        public string EventName => "Deliver_Button";

        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
