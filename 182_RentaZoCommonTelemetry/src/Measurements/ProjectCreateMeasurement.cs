/*
 * Records project creation with a hashed project ID and its source and target languages. The
 * commit check comes from a static helper, which can be called inside the base-constructor call
 * before the instance exists. Start fills the fields and attaches tracking IDs.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;
using System;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class ProjectCreateMeasurement : DesktopMeasurement
    {
        public string ProjectIdHash;
        public string SourceLanguage;
        public string TargetLanguage;

        public ProjectCreateMeasurement(ITelemetryCollectorCore telemetryCollector)
            : base(telemetryCollector, MeasurementTypes.ProjectCreate, getCommitCheckStrategy())
        {
        }

        /// <summary>
        /// This helper has a single branch: it always returns AlwaysCommitStrategy.
        /// </summary>
        private static IMeasurementCommitCheckStrategy getCommitCheckStrategy()
        {
            return new AlwaysCommitStrategy();
        }

        public static ProjectCreateMeasurement Start(Guid projectGuid, string sourceLanguage, string targetLanguage)
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(
              new ProjectCreateMeasurement(TelemetryCollector.Instance)
              {
                  ProjectIdHash = HashHelper.ComputeHash(projectGuid, allowEmpty: false),
                  SourceLanguage = sourceLanguage,
                  TargetLanguage = targetLanguage
              });
        }
    }
}
