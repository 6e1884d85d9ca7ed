namespace RentaZo.Common.Telemetry.AppInsights
{
    /// <summary>
    /// The telemetry event sink that the program resolves from its dependency container.
    /// </summary>
    public interface IRentazoTelemetryLogger
    {
        void TrackEvent(ITelemetryEvent telemetryEvent);

        void TrackEvent<T>(T telemetryEvent) where T : ITelemetryEvent;
    }
}
