/*
 * Records the enabled machine-translation plugin for the monthly report, using
 * AlwaysCommitStrategy. Start returns an empty, tagged instance for the caller to fill.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class MonthlyMTMeasurement : DesktopMeasurement
    {
        /// <summary>
        /// Holds a single plugin ID per measurement.
        /// </summary>
        public string EnabledPluginId;

        public MonthlyMTMeasurement(ITelemetryCollectorCore telemetryCollector) : base(telemetryCollector, MeasurementTypes.MonthlyMTData, new AlwaysCommitStrategy())
        {
        }

        public static MonthlyMTMeasurement Start()
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(new MonthlyMTMeasurement(TelemetryCollector.Instance));
        }
    }
}
