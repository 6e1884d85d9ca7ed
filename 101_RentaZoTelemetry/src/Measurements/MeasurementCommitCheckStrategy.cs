/*
 * Decides whether Measurement.Commit may hand a measurement to the collector core. One strategy
 * always allows it, one always drops it, and one asks the core at each commit whether collection
 * is enabled for a given server URL.
 */
namespace RentaZo.Telemetry.Measurements
{
    public interface IMeasurementCommitCheckStrategy
    {
        bool CanCommit(ITelemetryCollectorCore telemetryCollector);
    }

    public class AlwaysCommitStrategy : IMeasurementCommitCheckStrategy
    {
        public bool CanCommit(ITelemetryCollectorCore telemetryCollector) => true;
    }

    public class DropMeasurementStrategy : IMeasurementCommitCheckStrategy
    {
        public bool CanCommit(ITelemetryCollectorCore telemetryCollector) => false;
    }

    public class ServerMeasurementCommitCheckStrategy : IMeasurementCommitCheckStrategy
    {
        private readonly string serverUrl;
        public ServerMeasurementCommitCheckStrategy(string serverUrl) => this.serverUrl = serverUrl;
        public bool CanCommit(ITelemetryCollectorCore telemetryCollector) => telemetryCollector.IsServerTelemetryCollectionEnabled(serverUrl);
    }
}
