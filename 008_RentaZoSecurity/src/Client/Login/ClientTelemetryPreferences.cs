using System;


namespace RentaZo.Security.Client.Login
{
	/// <summary>
	/// The telemetry preferences of the client.
	/// </summary>
    [Serializable]
    public class ClientTelemetryPreferences
    {
        public readonly bool TelemetryEnabledByClient;
		
        /// <summary>
		/// It can be null!!!
		/// </summary>
        public readonly string PrimaryTrackingID;

        public ClientTelemetryPreferences(bool telemetryEnabledByClient, string primaryTrackingId)
        {
            PrimaryTrackingID = primaryTrackingId;
            TelemetryEnabledByClient = telemetryEnabledByClient;
        }

        /// <summary>
        /// Shared default: telemetry off and PrimaryTrackingID null.
        /// </summary>
        public static ClientTelemetryPreferences NoTracking = new ClientTelemetryPreferences(false, null);
    }
	
}
