/*
 * Marks one import into the regex assistant. The measurement has no fields of its own, so Start
 * only creates it on TelemetryCollector.Instance and returns the result of
 * SetTrackingIdsInCurrentContext.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class RegexAssistantImportMeasurement : DesktopMeasurement
    {
        public RegexAssistantImportMeasurement(ITelemetryCollectorCore telemetryCollector) 
            : base(telemetryCollector, MeasurementTypes.RegexAssistantImport, new AlwaysCommitStrategy())
        {
        }

        public static RegexAssistantImportMeasurement Start()
        {
            var measurement = new RegexAssistantImportMeasurement(TelemetryCollector.Instance);

            return TelemetryCollector.SetTrackingIdsInCurrentContext(measurement);
        }
    }
}
