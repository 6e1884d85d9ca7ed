/*
 * Records which TB type a project uses. The constructor hashes the "projectId/tbId" pair into
 * ProjectTBHash, and Start sets TBType and returns the measurement after passing it through the
 * tracking-id helper.
 */
using System;
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class ProjectTBTypeMeasurement : DesktopMeasurement
    {
        public string ProjectTBHash;
        public string TBType;

        public ProjectTBTypeMeasurement(ITelemetryCollectorCore telemetryCollector, Guid projectId, Guid tbId) : base(telemetryCollector, MeasurementTypes.ProjectTBType, new AlwaysCommitStrategy())
        {
            // Only the hash of the two combined ids is kept, not the raw Guids.
            this.ProjectTBHash = HashHelper.ComputeHash(string.Format("{0}/{1}", projectId, tbId));
        }

        public static ProjectTBTypeMeasurement Start(Guid projectId, Guid tbId, string tbType)
        {
            var measurement = new ProjectTBTypeMeasurement(TelemetryCollector.Instance, projectId, tbId)
            {
                TBType = tbType
            };

            return TelemetryCollector.SetTrackingIdsInCurrentContext(measurement);
        }
    }
}
