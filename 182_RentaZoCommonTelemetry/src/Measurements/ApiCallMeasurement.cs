/*
 * Holds display names for API surfaces and records single API calls. ApiCallMeasurement derives
 * from Measurement rather than DesktopMeasurement, so it carries no LicenseType. Start copies the
 * API, endpoint, action and integration partner into the new instance and tags it with tracking
 * IDs.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public static class ApiNames
    {
        /// <summary>
        /// These are public static fields, not constants, so they can be reassigned at run time.
        /// </summary>
        public static string WSApi = "WS API";
        public static string ResApi = "Resources API";
        public static string CMS = "CMS";
    }

    public class ApiCallMeasurement : Measurement
    {
        public string API;
        public string Endpoint;
        public string Action;
        public string IntegrationPartner;

        public ApiCallMeasurement(ITelemetryCollectorCore telemetryCollector)
            : base(telemetryCollector, MeasurementTypes.ApiCall, new AlwaysCommitStrategy())
        {
        }

        public static ApiCallMeasurement Start(string api, string endpoint, string action, string integrationPartner)
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(
              new ApiCallMeasurement(TelemetryCollector.Instance)
              {
                  API = api,
                  Endpoint = endpoint,
                  Action = action,
                  IntegrationPartner = integrationPartner
              });
        }
    }
}
