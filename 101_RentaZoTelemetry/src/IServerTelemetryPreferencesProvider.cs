/*
 * Server-side telemetry settings: a history preference, a per-server collection check and a
 * preference sync.
 */
namespace RentaZo.Telemetry
{
    public interface IServerTelemetryPreferencesProvider
    {
        bool? IsHistoryEnabled { get; }
        bool IsServerTelemetryCollectionEnabled(string urlOfServer);
        void SyncTelemetryPreferencesForAll();
    }

}
