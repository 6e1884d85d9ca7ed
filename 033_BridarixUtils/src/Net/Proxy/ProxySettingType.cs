namespace Bridarix.Utils.Net.Proxy
{
	public enum ProxySettingType
	{
		NoProxy,
		SystemSettings,
		CustomSettings
	}
}
