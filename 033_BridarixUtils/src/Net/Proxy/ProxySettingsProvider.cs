namespace Bridarix.Utils.Net.Proxy
{
	/// <summary>
	/// The program's current proxy settings, read from and saved to the source the program sets at
	/// start (written from its callers, 120's proxy settings command; no part holds it). Until a
	/// source is set, the defaults are read and nothing is saved.
	/// </summary>
	public static class ProxySettingsProvider
	{
		public static IProxySettingsSource Source { get; set; }

		public static ProxySettings GetCurrentSettings()
		{
			return Source != null ? Source.GetCurrentSettings() : ProxySettings.CreateDefault();
		}

		public static void SetCurrentSettings(ProxySettings proxySettings)
		{
			Source?.SetCurrentSettings(proxySettings);
		}
	}
}
