using System;
using RentaZo.Security.Client.Login;
using RentaZo.Telemetry;

namespace RentaZo.Security
{
	/// <summary>
	/// What RentaZoApp's start-up hands the session manager: the Language Terminal user data store, and the session manager
	/// as the telemetry collector's source of the servers' usage-data settings. Each server with a valid session is asked by
	/// SyncTelemetryPreferencesForAll; its answer is kept on its ServerInfo until the next sync or login.
	/// </summary>
	public partial class ClientSessionManagerLogic : IServerTelemetryPreferencesProvider
	{
		/// <summary>Where the user's Language Terminal credentials are kept (the application sets it at start-up).</summary>
		public static RentaZo.Common.LanguageTerminal.Client.ILanguageTerminalUserDataProvider LanguageTerminalUserDataProvider { get; set; }

		private bool? serverHistoryEnabled;

		/// <summary>Null until a server has answered: the collector then follows the local setting.</summary>
		public bool? IsHistoryEnabled => this.serverHistoryEnabled;

		public bool IsServerTelemetryCollectionEnabled(string urlOfServer)
		{
			return this.GetServerInfo(urlOfServer)?.TelemetryCollectionEnabled ?? false;
		}

		/// <summary>
		/// The session manager holds no local consent, so it sends the preference of a client that shares no tracking id.
		/// A server that fails to answer keeps its last setting; history is kept while every server that answered allows it.
		/// </summary>
		public void SyncTelemetryPreferencesForAll()
		{
			bool? historyEnabled = null;
			foreach (string serverKey in this.GetServerAddressesForValidActiveSessions())
			{
				try
				{
					var config = this.loginClientFactory.CreateLoginClient(serverKey).AuthenticationProvider
						.SyncTelemetryPreferences(ClientTelemetryPreferences.NoTracking);
					lock (this.syncRoot)
					{
						// EnabledState is the serialized TelemetryCollectionEnabledState.
						if (this.serverInfos.TryGetValue(serverKey, out ServerInfo serverInfo))
							serverInfo.TelemetryCollectionEnabled = config.EnabledState == "Enabled";
					}
					historyEnabled = (historyEnabled ?? true) && config.IsHistoryEnabled;
				}
				catch (Exception ex)
				{
					Bridarix.Utils.Log.WriteWarning("Telemetry preference sync failed", ex, "ClientSessionManager", this.GetUserName(serverKey));
				}
			}
			if (historyEnabled.HasValue)
				this.serverHistoryEnabled = historyEnabled;
		}
	}
}
