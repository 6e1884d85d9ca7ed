/*
 * Timed counterpart of DesktopMeasurement. It sets the same license label from LicenseTypeHelper
 * after the base TimedMeasurement constructor has run.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public abstract class DesktopTimedMeasurement : TimedMeasurement
    {
        public string LicenseType;

        public DesktopTimedMeasurement(ITelemetryCollectorCore telemetryCollector, MeasurementType measurementType, IMeasurementCommitCheckStrategy commitCheckStrategy) 
            : base(telemetryCollector, measurementType, commitCheckStrategy)
        {
            // Read once at construction, before any timing result is recorded.
            LicenseType = LicenseTypeHelper.GetLicenseType();
        }
    }
}
