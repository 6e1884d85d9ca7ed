/*
 * Records machine-translation settings added to a project, using AlwaysCommitStrategy as its
 * commit check. Start only creates an empty instance and tags it with the current context's
 * tracking IDs, so callers fill every public field afterwards.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;
using System;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class AddMTSettingsMeasurement : DesktopMeasurement
    {
        public bool ProjectIsLocal;
        public bool MTSettingsIsLocal;
        public string PluginId;
        public Guid ResourceId;
        public string PreTranslationPluginId;
        public string LookupMode;
        public string MatchPatchPluginId;
        public string AdaptivePluginId;
        /// <summary>
        /// Start leaves this null; a caller must supply an already hashed project ID.
        /// </summary>
        public string ProjectIdHash;

        public AddMTSettingsMeasurement(ITelemetryCollectorCore telemetryCollector) : base(telemetryCollector, MeasurementTypes.AddMTSettingsToProject, new AlwaysCommitStrategy())
        {
        }

        public static AddMTSettingsMeasurement Start()
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(new AddMTSettingsMeasurement(TelemetryCollector.Instance));
        }
    }
}
