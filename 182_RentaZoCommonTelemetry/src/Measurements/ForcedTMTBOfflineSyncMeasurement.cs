/*
 * Records a forced offline checkout of translation memory and term base, using
 * AlwaysCommitStrategy. The constructor combines server, project and user into one hash. Start
 * then adds the client and server versions and the checkout flag, and attaches tracking IDs.
 */
using RentaZo.Activator.Common;
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;
using System;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class ForcedTMTBOfflineSyncMeasurement : DesktopMeasurement
    {
        public string ClientVersion;
        public bool IsOfflineTMTBCheckoutRequested;
        public string ProjectUserServerHash;
        public string ServerVersion;

        public ForcedTMTBOfflineSyncMeasurement(ITelemetryCollectorCore telemetryCollector, string serverUrl, Guid projectId, Guid userId) :
            base(telemetryCollector, MeasurementTypes.ForcedOfflineTMTB, new AlwaysCommitStrategy())
        {
            // Hashes one path-like string; for server "srv", the input is "srv/" plus the project
            // GUID, "/" and the user GUID, each GUID in its default text form.
            ProjectUserServerHash = HashHelper.ComputeHash($"{serverUrl}/{projectId}/{userId}");
        }

        public static ForcedTMTBOfflineSyncMeasurement Start(string serverUrl, Guid projectId, RentaZoVersion clientVersion, RentaZoVersion serverVersion, Guid userId, bool isOfflineTMTBCheckoutRequested) 
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(new ForcedTMTBOfflineSyncMeasurement(TelemetryCollector.Instance, serverUrl, projectId, userId)
            {
                ClientVersion = clientVersion.ToString(),
                IsOfflineTMTBCheckoutRequested = isOfflineTMTBCheckoutRequested,
                ServerVersion = serverVersion.ToString()
            });
        }
    }
}
