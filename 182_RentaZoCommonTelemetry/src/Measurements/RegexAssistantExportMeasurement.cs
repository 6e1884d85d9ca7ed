/*
 * Marks one export from the regex assistant. The measurement has no fields of its own, so Start
 * only creates it on TelemetryCollector.Instance and returns it after tracking ids are set.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class RegexAssistantExportMeasurement : DesktopMeasurement
    {
        public RegexAssistantExportMeasurement(ITelemetryCollectorCore telemetryCollector)
            : base(telemetryCollector, MeasurementTypes.RegexAssistantExport, new AlwaysCommitStrategy())
        {
        }

        public static RegexAssistantExportMeasurement Start()
        {
            var measurement = new RegexAssistantExportMeasurement(TelemetryCollector.Instance);

            return TelemetryCollector.SetTrackingIdsInCurrentContext(measurement);
        }
    }
}
