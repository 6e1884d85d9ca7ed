/*
 * Loads API client connection settings from an app settings source once, at construction,
 * overriding the defaults inherited from ApiClientConnectionSettings only for keys that are
 * present and parse. Each key looked up is the name of the matching property, and later changes in
 * the source are not read back into this instance.
 */
namespace RentaZo.Common.WCFCommunication.Compatibility
{
	internal class ApiClientConnection : ApiClientConnectionSettings
	{
		public IAppSettingsProvider AppSettingsProvider { get; private set; }

		public ApiClientConnection(IAppSettingsProvider appSettingsProvider)
		{
			AppSettingsProvider = appSettingsProvider;
			SetValuesFromConfig();
		}

		private void SetValuesFromConfig()
		{
			var useRentazoApiClient = AppSettingsProvider.GetAppSetting(nameof(UseRentazoApiClient));
			// A missing, empty or unparsable value leaves the default in place; for example "yes"
			// fails bool.TryParse, so UseRentazoApiClient stays true.
			if (!string.IsNullOrEmpty(useRentazoApiClient) && bool.TryParse(useRentazoApiClient, out var useRentazoApiClientBool))
			{
				UseRentazoApiClient = useRentazoApiClientBool;
			}

			var rentazoApiClientPort = AppSettingsProvider.GetAppSetting(nameof(RentazoApiClientPort));
			if (!string.IsNullOrEmpty(rentazoApiClientPort) && int.TryParse(rentazoApiClientPort, out var rentazoApiClientPortInt))
			{
				RentazoApiClientPort = rentazoApiClientPortInt;
			}

			var acceptOnlyTrustedCertForApiClient = AppSettingsProvider.GetAppSetting(nameof(AcceptOnlyTrustedCertForApiClient));
			if (!string.IsNullOrEmpty(acceptOnlyTrustedCertForApiClient) && bool.TryParse(acceptOnlyTrustedCertForApiClient, out var acceptOnlyTrustedCertForApiClientBool))
			{
				AcceptOnlyTrustedCertForApiClient = acceptOnlyTrustedCertForApiClientBool;
			}

			var rentazoApiClientTimeout = AppSettingsProvider.GetAppSetting(nameof(RentaZoApiClientTimeout));
			if (!string.IsNullOrEmpty(rentazoApiClientTimeout) && int.TryParse(rentazoApiClientTimeout, out var rentazoApiClientTimeoutInt))
			{
				RentaZoApiClientTimeout = rentazoApiClientTimeoutInt;
			}

			var rentazoApiClientPreferredPorts = AppSettingsProvider.GetAppSetting(nameof(RentazoApiClientPreferredPorts));
			// The preferred port list is stored as raw text without parsing here; bad entries are
			// skipped later when GetPreferredPortsList splits it.
			if (!string.IsNullOrEmpty(rentazoApiClientPreferredPorts))
			{
				RentazoApiClientPreferredPorts = rentazoApiClientPreferredPorts;
			}
		}
	}
}
