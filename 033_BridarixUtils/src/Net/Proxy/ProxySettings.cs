namespace Bridarix.Utils.Net.Proxy
{
	/// <summary>
	/// Which proxy web requests go through: none, the system's, or a given host and port.
	/// </summary>
	public class ProxySettings
	{
		public ProxySettingType SettingType { get; private set; }
		public ProxyAuthenticationSettings AuthSettings { get; private set; }
		public string Address { get; private set; }
		public int Port { get; private set; }

		/// <summary>
		/// The settings used before the user has chosen any (written from its caller, 147's
		/// RentazoClientProxySettingsSource): the system's proxy, without authentication.
		/// </summary>
		public static ProxySettings CreateDefault()
		{
			return CreateSystemSettings(ProxyAuthenticationSettings.CreateNoAuth());
		}

		public static ProxySettings CreateNoPoxy()
		{
			return new ProxySettings { SettingType = ProxySettingType.NoProxy, AuthSettings = ProxyAuthenticationSettings.CreateNoAuth() };
		}

		public static ProxySettings CreateSystemSettings(ProxyAuthenticationSettings authSettings)
		{
			return new ProxySettings { SettingType = ProxySettingType.SystemSettings, AuthSettings = authSettings };
		}

		public static ProxySettings CreateCustomSettings(ProxyAuthenticationSettings authSettings, string address, int port)
		{
			return new ProxySettings { SettingType = ProxySettingType.CustomSettings, AuthSettings = authSettings, Address = address, Port = port };
		}
	}
}
