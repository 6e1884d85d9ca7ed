/*
 * Records which built-in regex was picked in the regex assistant. Start creates the measurement on
 * the shared TelemetryCollector instance, sets RegexName, and returns the result of
 * SetTrackingIdsInCurrentContext.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class RegexAssistantBuiltInRegexSelectedMeasurement : DesktopMeasurement
    {
        /// <summary>
        /// Stored exactly as given, with no hashing.
        /// </summary>
        public string RegexName;
        
        public RegexAssistantBuiltInRegexSelectedMeasurement(ITelemetryCollectorCore telemetryCollector) 
            : base(telemetryCollector, MeasurementTypes.RegexAssistantBuiltInRegexSelected, new AlwaysCommitStrategy())
        {
        }

        public static RegexAssistantBuiltInRegexSelectedMeasurement Start(string regexName)
        {
            var measurement = new RegexAssistantBuiltInRegexSelectedMeasurement(TelemetryCollector.Instance)
            {
                RegexName = regexName
            };

            return TelemetryCollector.SetTrackingIdsInCurrentContext(measurement);
        }
    }
}
