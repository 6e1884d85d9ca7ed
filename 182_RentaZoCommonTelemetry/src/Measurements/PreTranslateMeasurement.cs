/*
 * Records the options used for one pre-translation run, with machine-translation settings
 * attached. Start returns an empty instance with AlwaysCommitStrategy, tagged with tracking IDs.
 * The caller sets every field, including hashing the project ID.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;
using System;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class PreTranslateMeasurement : DesktopMeasurement
    {
        public Guid PreTranslationId;
        public string ProjectIdHash;
        public bool ProjectIsLocal;
        public string Scope;
        public bool WorkOnViews;
        public string PreTranslateAcceptance;
        public bool OnlyUnambiguousMatches;
        public bool UseFragmentAssembling;
        public bool UseMachineTranslation;
        public bool UseTMDrivenSegmentation;
        /// <summary>
        /// These counts are strings, not integers, so their format is up to the caller.
        /// </summary>
        public string TMCount;
        public string CorporaCount;
        public string TargetLanguage;
        /// <summary>
        /// Nullable, so a run without machine-translation settings can leave this and ResourceId
        /// unset instead of reporting false or Guid.Empty.
        /// </summary>
        public bool? MTSettingsIsLocal;
        public string PluginId;
        public Guid? ResourceId;
        public string PreTranslationPluginId;
        public string MTLookupMode;
        public string MatchPatchPluginId;
        public string AdaptivePluginId;

        public PreTranslateMeasurement(ITelemetryCollectorCore telemetryCollector) : base(telemetryCollector, MeasurementTypes.PreTranslate, new AlwaysCommitStrategy())
        {
        }

        public static PreTranslateMeasurement Start()
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(new PreTranslateMeasurement(TelemetryCollector.Instance));
        }
    }
}
