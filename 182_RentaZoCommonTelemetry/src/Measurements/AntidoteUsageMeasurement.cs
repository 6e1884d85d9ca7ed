/*
 * Records how many segments were sent for a project and target language, using
 * AlwaysCommitStrategy. Start hashes the project ID and sets the sent count before tagging the
 * instance with tracking IDs.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;
using System;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class AntidoteUsageMeasurement: DesktopMeasurement
    {
        public string ProjectIdHash;
        public int SegmentsSent;
        /// <summary>
        /// Start doesn't set this, so it stays 0 until the caller assigns it.
        /// </summary>
        public int SegmentsCorrected;
        public string TargetLangCode;

        public AntidoteUsageMeasurement(ITelemetryCollectorCore telemetryCollector) : base(telemetryCollector, MeasurementTypes.AntidoteUsage, new AlwaysCommitStrategy())
        {
        }

        public static AntidoteUsageMeasurement Start(Guid projectGuid, string targetLangCode, int segmentsSent)
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(
              new AntidoteUsageMeasurement(TelemetryCollector.Instance)
              {
                  ProjectIdHash = HashHelper.ComputeHash(projectGuid.ToString()),
                  TargetLangCode = targetLangCode,
                  SegmentsSent = segmentsSent
              });
        }
    }
}
