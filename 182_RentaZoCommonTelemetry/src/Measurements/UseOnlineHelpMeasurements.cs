/*
 * Records whether online help is in use. The constructor is protected, so outside code creates the
 * measurement only through Start, which sets UseOnlineHelp and returns it after tracking ids are
 * applied.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class UseOnlineHelpMeasurements : DesktopMeasurement
    {
        public bool UseOnlineHelp;

        protected UseOnlineHelpMeasurements(ITelemetryCollectorCore telemetryCollector) : base(telemetryCollector, MeasurementTypes.UseOnlineHelp, new AlwaysCommitStrategy())
        {
        }

        public static UseOnlineHelpMeasurements Start(bool useOnlineHelp)
        {
            var measurement = new UseOnlineHelpMeasurements(TelemetryCollector.Instance)
            {
                UseOnlineHelp = useOnlineHelp,
            };

            return TelemetryCollector.SetTrackingIdsInCurrentContext(measurement);
        }
    }
}
