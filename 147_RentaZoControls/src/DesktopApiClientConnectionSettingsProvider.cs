/*
 * Connects the application's stored API client preferences to the base provider's key/value
 * settings. The constructor copies five preference values into appSettings under fixed keys.
 * SetConfig writes a value back to the preference with the same key and then saves the
 * preferences.
 */
using System.Collections.Generic;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Controls.Application.GlobalSettings;

namespace RentaZo.Controls
{
	public class DesktopApiClientConnectionSettingsProvider : ApiClientConnectionSettingsProviderBase
	{
		public DesktopApiClientConnectionSettingsProvider()
		{
			this.appSettings = new Dictionary<string, string>
			{
				{
					"AcceptOnlyTrustedCertForApiClient",
					AppPreferences.Instance.AcceptOnlyTrustedCertForApiClient
				},
				{
					"UseRentazoApiClient",
					AppPreferences.Instance.UseRentazoApiClient
				},
				{
					"RentazoApiClientPort",
					AppPreferences.Instance.RentazoApiClientPort
				},
				{
					"RentaZoApiClientTimeout",
					AppPreferences.Instance.RentaZoApiClientTimeout
				},
				{
					"RentazoApiClientPreferredPorts",
					AppPreferences.Instance.RentazoApiClientPreferredPorts
				}
			};
		}

		/// <summary>
		/// A key that matches no case changes nothing, but the preferences are still saved.
		/// </summary>
		protected override void SetConfig(string key, string value)
		{
			switch (key)
			{
			case "AcceptOnlyTrustedCertForApiClient":
				AppPreferences.Instance.AcceptOnlyTrustedCertForApiClient = value;
				break;
			case "UseRentazoApiClient":
				AppPreferences.Instance.UseRentazoApiClient = value;
				break;
			case "RentazoApiClientPort":
				AppPreferences.Instance.RentazoApiClientPort = value;
				break;
			case "RentaZoApiClientTimeout":
				AppPreferences.Instance.RentaZoApiClientTimeout = value;
				break;
			case "RentazoApiClientPreferredPorts":
				AppPreferences.Instance.RentazoApiClientPreferredPorts = value;
				break;
			}
			// Saving runs on every call, so each single key change is written to storage at once.
			AppPreferences.Save();
		}
	}
}
