/*
 * Records whether the client enabled telemetry and its primary tracking ID, both readonly once
 * built.
 */
namespace RentaZo.Security.Client.Login
{
    [System.Serializable]
    public class ClientTelemetryPreferences
    {
        /// <summary>
        /// Shared preset with telemetry off and a null tracking ID.
        /// </summary>
        public static ClientTelemetryPreferences NoTracking = new ClientTelemetryPreferences(false, null);

        public readonly bool TelemetryEnabledByClient;
        public readonly string PrimaryTrackingID;

        public ClientTelemetryPreferences(bool telemetryEnabledByClient, string primaryTrackingId)
        {
            this.PrimaryTrackingID = primaryTrackingId;
            this.TelemetryEnabledByClient = telemetryEnabledByClient;
        }
    }
}
