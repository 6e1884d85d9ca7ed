/*
 * Records that the regex assistant dialog was opened and from where. Start sets Location on a new
 * measurement bound to TelemetryCollector.Instance and returns it after tracking ids are applied.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class RegexAssistantDialogOpenedMeasurement : DesktopMeasurement
    {
        /// <summary>
        /// Free text supplied by the caller, stored without checks.
        /// </summary>
        public string Location;

        public RegexAssistantDialogOpenedMeasurement(ITelemetryCollectorCore telemetryCollector)
            : base(telemetryCollector, MeasurementTypes.RegexAssistantOpened, new AlwaysCommitStrategy())
        {
        }

        public static RegexAssistantDialogOpenedMeasurement Start(string location)
        {
            var measurement = new RegexAssistantDialogOpenedMeasurement(TelemetryCollector.Instance)
            {
                Location = location
            };

            return TelemetryCollector.SetTrackingIdsInCurrentContext(measurement);
        }
    }
}
