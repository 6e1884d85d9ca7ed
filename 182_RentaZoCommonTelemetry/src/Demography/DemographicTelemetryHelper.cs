/*
 * Converts demographic enum values to and from strings for telemetry and records one demographic
 * measurement. Each Serialize overload returns the enum member name, and each To* method parses
 * such a name back, so a named value survives the round trip. CreateMeasurementAndCommit
 * serializes its arguments, blanks the employer details for anyone who is not an employee, and
 * then starts and commits the measurement in one call.
 */
using RentaZo.Common.Telemetry.Measurements;
using System;

namespace RentaZo.Common.Telemetry.Demography
{
    public static class DemographicTelemetryHelper
    {
        public static string Serialize(this DemographicTelemetryState state) => state.ToString();
        public static string Serialize(this EmploymentStatus employmentStatus) => employmentStatus.ToString();
        public static string Serialize(this Industry industry) => industry.ToString();
        public static string Serialize(this OrganizationType organizationType) => organizationType.ToString();
        public static string Serialize(this OrganizationSize organizationSize) => organizationSize.ToString();
        public static string Serialize(this Location location) => location.ToString();

        /// <summary>
        /// Parsing is case-sensitive, and a null, empty or unknown string gives Undefined instead
        /// of throwing. A numeric string such as "42" parses as that number even when no member has
        /// that value. The five parsers below follow the same rule.
        /// </summary>
        public static DemographicTelemetryState ToDemographicTelemetryState(this string value) =>
            Enum.TryParse(value, out DemographicTelemetryState parsed) ? parsed : DemographicTelemetryState.Undefined;

        public static EmploymentStatus ToEmploymentStatus(this string value) =>
            Enum.TryParse(value, out EmploymentStatus parsed) ? parsed : EmploymentStatus.Undefined;

        public static Industry ToIndustry(this string value) =>
            Enum.TryParse(value, out Industry parsed) ? parsed : Industry.Undefined;

        public static OrganizationType ToOrganizationType(this string value) =>
            Enum.TryParse(value, out OrganizationType parsed) ? parsed : OrganizationType.Undefined;

        public static OrganizationSize ToOrganizationSize(this string value) =>
            Enum.TryParse(value, out OrganizationSize parsed) ? parsed : OrganizationSize.Undefined;

        public static Location ToLocation(this string value) =>
            Enum.TryParse(value, out Location parsed) ? parsed : Location.Undefined;

        public static void CreateMeasurementAndCommit(EmploymentStatus employmentStatus, Industry industry, OrganizationType organizationType, OrganizationSize organizationSize, Location location)
        {
            // Industry, organization type and size are kept only when the status is Employee. For
            // any other status, each is sent as Undefined even if the caller passed a real
            // industry.
            var measurement = DemographicMeasurement.Start(
                employmentStatus.Serialize(),
                employmentStatus == EmploymentStatus.Employee ? industry.Serialize() : Industry.Undefined.Serialize(),
                employmentStatus == EmploymentStatus.Employee ? organizationType.Serialize() : OrganizationType.Undefined.Serialize(),
                employmentStatus == EmploymentStatus.Employee ? organizationSize.Serialize() : OrganizationSize.Undefined.Serialize(),
                location.Serialize()
            );
            measurement.Commit();
        }
    }
}
