using System.Collections.Generic;

namespace RentaZo.Common.Telemetry.AppInsights
{
    /// <summary>
    /// An event sent through IRentazoTelemetryLogger: its name and the string properties sent with it
    /// (null when it carries none).
    /// </summary>
    public interface ITelemetryEvent
    {
        string EventName { get; }
        IReadOnlyDictionary<string, string> OptionalProperties { get; }
    }
}
