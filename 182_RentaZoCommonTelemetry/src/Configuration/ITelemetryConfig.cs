namespace RentaZo.Common.Telemetry.Configuration
{
    /// <summary>
    /// The user's telemetry choice, as IRentazoTelemetryLifecycle.Initialize reads it.
    /// </summary>
    public interface ITelemetryConfig
    {
        bool IsTelemetryConfigEnabled();
    }
}
