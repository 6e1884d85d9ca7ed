/*
 * Records the demographic answers a user gives, using AlwaysCommitStrategy as its commit check.
 * Start copies all five answers unchanged into the fields and tags the instance with the current
 * context's tracking IDs. It adds no hashing, defaults or validation, so null values pass straight
 * through to the measurement.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class DemographicMeasurement : DesktopMeasurement
    {
        public string EmploymentStatus;
        public string Industry;
        public string OrganizationType;
        public string OrganizationSize;
        public string Location;

        public DemographicMeasurement(ITelemetryCollectorCore telemetryCollector)
            : base(telemetryCollector, MeasurementTypes.Demographic, new AlwaysCommitStrategy())
        {
        }

        public static DemographicMeasurement Start(
            string employmentStatus,
            string industry,
            string organizationType,
            string organizationSize,
            string location)
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(
                new DemographicMeasurement(TelemetryCollector.Instance)
                {
                    EmploymentStatus = employmentStatus,
                    Industry = industry,
                    OrganizationType = organizationType,
                    OrganizationSize = organizationSize,
                    Location = location
                });
        }
    }
}
