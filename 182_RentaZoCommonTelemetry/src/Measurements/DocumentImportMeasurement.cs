/*
 * Records a document import: its filtered file extension, import source, hashed project ID and
 * languages. The commit check is chosen from the task kind and server URL before the instance
 * exists. Start then fills the fields and attaches the current context's tracking IDs.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;
using System;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class DocumentImportMeasurement : DesktopMeasurement
    {
        public string FileExtension;
        public string LogicalFilterName;
        public bool NotDefaultFilterUsed;
        public bool CustomFilterConfigUsed;
        public bool IsReimport;
        public bool IsLocalProject;
        public string ImportSource;
        public string ProjectIdHash;
        public string SourceLanguage;
        public string TargetLanguage;
        /// <summary>
        /// Start doesn't set this, LogicalFilterName or NotDefaultFilterUsed; they keep their
        /// defaults unless the caller assigns them.
        /// </summary>
        public int NumberOfSegments;

        public DocumentImportMeasurement(ITelemetryCollectorCore telemetryCollector, bool isInternalTask, bool isLocalProject, string serverUrl)
            : base(telemetryCollector, MeasurementTypes.DocumentImport, getCommitCheckStrategy(isInternalTask, serverUrl))
        {
        }

        /// <summary>
        /// The checks run in order. An internal task drops the measurement even when a server URL
        /// is given. A non-null URL gets a server-based check. Anything else always commits. For
        /// example, (false, null) gives AlwaysCommitStrategy and (true, "srv") gives
        /// DropMeasurementStrategy.
        /// </summary>
        private static IMeasurementCommitCheckStrategy getCommitCheckStrategy(bool isInternalTask, string serverUrl)
        {
            // This method is static because it runs inside the base-constructor call, before the
            // instance exists.
            if (isInternalTask)
            {
                return new DropMeasurementStrategy();
            }

            if (serverUrl != null)
            {
                return new ServerMeasurementCommitCheckStrategy(serverUrl);
            }

            return new AlwaysCommitStrategy();
        }

        public static DocumentImportMeasurement Start(
            bool isInternalTask,
            string fileExtension,
            bool customFilterConfigUsed,
            bool isReimport,
            bool isLocalProject,
            string serverUrl, string importSource, 
            Guid projectGuid,
            string sourceLanguage,
            string targetLanguage)
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(
                new DocumentImportMeasurement(TelemetryCollector.Instance, isInternalTask, isLocalProject, serverUrl)
                {
                    FileExtension = FileExtensionHelper.GetFilteredExtension(fileExtension),
                    CustomFilterConfigUsed = customFilterConfigUsed,
                    IsReimport = isReimport,
                    IsLocalProject = isLocalProject,
                    ImportSource = importSource ?? "unknown",
                    ProjectIdHash = HashHelper.ComputeHash(projectGuid, allowEmpty: false),
                    SourceLanguage = sourceLanguage,
                    TargetLanguage = targetLanguage
                });
        }
    }
}
