/*
 * Records a target language added to a project. Start fills in the project ID as a hash, along
 * with the source and target language codes, and then attaches the current context's tracking IDs.
 * AlwaysCommitStrategy serves as the commit check.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using System;
using Bridarix.Telemetry.Utils;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class AddProjectTargetLanguageMeasurement : DesktopMeasurement
    {
        public string ProjectIdHash;
        public string SourceLanguage;
        public string TargetLanguage;

        public AddProjectTargetLanguageMeasurement(ITelemetryCollectorCore telemetryCollector) : base(telemetryCollector, MeasurementTypes.ProjectAddTargetLang, new AlwaysCommitStrategy())
        {
        }

        public static AddProjectTargetLanguageMeasurement Start(Guid projectGuid, string sourceLanguage, string targetLanguage)
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(
              new AddProjectTargetLanguageMeasurement(TelemetryCollector.Instance)
              {
                  ProjectIdHash = HashHelper.ComputeHash(projectGuid, allowEmpty: false),
                  SourceLanguage = sourceLanguage,
                  TargetLanguage = targetLanguage
              });
        }
    }
}
