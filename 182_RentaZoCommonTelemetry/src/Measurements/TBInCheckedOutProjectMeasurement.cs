/*
 * Records whether offline checkout is enabled for a TB in a checked-out project. The constructor
 * hashes the TB Guid, and Start sets the flag.
 */
using System;
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class TBInCheckedOutProjectMeasurement : DesktopMeasurement
    {
        public bool IsOfflineCheckoutEnabled;
        public string TBHash;

        public TBInCheckedOutProjectMeasurement(ITelemetryCollectorCore telemetryCollector, Guid tbId) 
            : base(telemetryCollector, MeasurementTypes.TBInCheckedOutProject, new AlwaysCommitStrategy())
        {
           // Formatting with "{0}" gives the Guid's default string, so this hashes the same text
           // as tbId.ToString().
           this.TBHash = HashHelper.ComputeHash(string.Format("{0}", tbId));
        }

        public static TBInCheckedOutProjectMeasurement Start(Guid tbId, bool isOfflineCheckoutEnabled)
        {
            var measurement = new TBInCheckedOutProjectMeasurement(TelemetryCollector.Instance, tbId)
            {
                IsOfflineCheckoutEnabled = isOfflineCheckoutEnabled
            };

            // Unlike the other measurements here, this one goes through
            // SetOrganizationTrackingIdCurrentContext rather than SetTrackingIdsInCurrentContext.
            return TelemetryCollector.SetOrganizationTrackingIdCurrentContext(measurement);
        }
    }
}
