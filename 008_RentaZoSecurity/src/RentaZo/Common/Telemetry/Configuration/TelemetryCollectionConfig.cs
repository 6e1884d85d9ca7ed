using System;

namespace RentaZo.Common.Telemetry.Configuration
{
    /// <summary>
    /// The server's usage-data (telemetry) setting, as IAuthenticationProvider.SyncTelemetryPreferences and the
    /// server config manager pass it: EnabledState is the serialized TelemetryCollectionEnabledState.
    /// </summary>
    [Serializable]
    public class TelemetryCollectionConfig
    {
        public string EnabledState;
        public bool IsHistoryEnabled;
    }
}
