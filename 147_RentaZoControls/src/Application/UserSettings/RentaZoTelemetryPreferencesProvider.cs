/*
 * Answers telemetry preference queries from process-wide singletons, read anew on each access.
 * Collection counts as enabled only when the stored state converts to On; test mode and the
 * nullable history flag pass through unchanged.
 */
using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Telemetry;

namespace RentaZo.Controls.Application.UserSettings
{
    public class RentaZoTelemetryPreferencesProvider : ILocalTelemetryPreferencesProvider
    {
        public bool IsLocalTelemetryCollectionEnabled =>
            TelemetryCollectionEnabledStateHelper
                .ToTelemetryCollectionEnabledState(TelemetryCollectionSettings.Instance.EnabledState) ==
            TelemetryCollectionEnabledState.On;

        public bool IsTelemetryTestMode => RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.ClientDevConfig.TelemetryTestMode;

        public bool? IsHistoryEnabled => TelemetryCollectionSettings.Instance.IsHistoryEnabled;
    }
}
