/*
 * Base class that stamps each desktop measurement with a license label. The label is taken from
 * LicenseTypeHelper once the base Measurement constructor has run.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public abstract class DesktopMeasurement : Measurement
    {
        public string LicenseType;

        public DesktopMeasurement(ITelemetryCollectorCore telemetryCollector, MeasurementType measurementType, IMeasurementCommitCheckStrategy commitCheckStrategy) 
            : base(telemetryCollector, measurementType, commitCheckStrategy)
        {
            // Read once at construction; a later change in activation doesn't update it.
            LicenseType = LicenseTypeHelper.GetLicenseType();
        }
    }
}
