/*
 * Local telemetry settings: the collection switch, test mode and an optional history preference.
 */
namespace RentaZo.Telemetry
{
    public interface ILocalTelemetryPreferencesProvider
    {
        bool IsLocalTelemetryCollectionEnabled { get; }
        bool IsTelemetryTestMode { get; }
        bool? IsHistoryEnabled { get; }
    }
}
