/*
 * Turns optional client telemetry preferences into a server-side setting, falling back to the
 * shared NoTracking instance.
 */
using RentaZo.Security.Client.Login;

namespace RentaZo.Security.Server {

    public class SessionTelemetryPreferences
    {
        public static readonly SessionTelemetryPreferences NoTracking = new SessionTelemetryPreferences(telemetryEnabled: false);

        /// <summary>
        /// Writable field, so setting it on the shared NoTracking instance changes it for every
        /// holder.
        /// </summary>
        public bool TelemetryEnabled;

        public SessionTelemetryPreferences(bool telemetryEnabled) {
            this.TelemetryEnabled = telemetryEnabled;
        }

        public static SessionTelemetryPreferences Create(ClientTelemetryPreferences? clientTelemetryPreferences) {
            // Null preferences, or anything but true, yield NoTracking.
            if (clientTelemetryPreferences?.TelemetryEnabledByClient != true) {
                return NoTracking;
            }
            return new SessionTelemetryPreferences(clientTelemetryPreferences.TelemetryEnabledByClient);
        }
    }
} // ns RentaZo.Security.Server
