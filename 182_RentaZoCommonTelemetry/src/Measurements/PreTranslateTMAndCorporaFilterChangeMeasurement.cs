/*
 * Records whether the translation memory and corpora filter changed before pre-translation. Start
 * sets the change flag, the hashed project ID and the local flag, then attaches tracking IDs. The
 * commit check is AlwaysCommitStrategy.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;
using System;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class PreTranslateTMAndCorporaFilterChangeMeasurement : DesktopMeasurement
    {
        public bool HasChanges;
        public string ProjectIdHash;
        public bool ProjectIsLocal;

        public PreTranslateTMAndCorporaFilterChangeMeasurement(ITelemetryCollectorCore telemetryCollector) 
            : base(telemetryCollector, MeasurementTypes.PreTranslateTMAndCorporaFilterChange, new AlwaysCommitStrategy())
        {
        }

        public static PreTranslateTMAndCorporaFilterChangeMeasurement Start(bool hasChanges, Guid projectGuid, bool projectIsLocal)
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(new PreTranslateTMAndCorporaFilterChangeMeasurement(TelemetryCollector.Instance)
            {

                HasChanges = hasChanges,
                ProjectIdHash = HashHelper.ComputeHash(projectGuid, allowEmpty: false),
                ProjectIsLocal = projectIsLocal
            });
        }
    }
}
