namespace Bridarix.Utils.Net.Proxy
{
	/// <summary>
	/// Where a program keeps its proxy settings (written from its implementer, 147's
	/// RentazoClientProxySettingsSource; no part holds it).
	/// </summary>
	public interface IProxySettingsSource
	{
		ProxySettings GetCurrentSettings();
		void SetCurrentSettings(ProxySettings proxySettings);
	}
}
