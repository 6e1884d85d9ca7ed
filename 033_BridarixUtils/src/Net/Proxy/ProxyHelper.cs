using System.Net;

namespace Bridarix.Utils.Net.Proxy
{
	public static class ProxyHelper
	{
		/// <summary>
		/// The proxy to put on a web request; null (a direct connection) for no proxy.
		/// </summary>
		public static IWebProxy GetProxy(ProxySettings proxySettings)
		{
			IWebProxy proxy;
			switch (proxySettings.SettingType)
			{
				case ProxySettingType.SystemSettings:
					proxy = WebRequest.GetSystemWebProxy();
					break;
				case ProxySettingType.CustomSettings:
					proxy = new WebProxy(proxySettings.Address, proxySettings.Port);
					break;
				default:
					return null;
			}

			var auth = proxySettings.AuthSettings;
			if (auth.AuthenticationType == ProxyAuthenticationType.IntegregatedAuth)
				proxy.Credentials = CredentialCache.DefaultCredentials;
			else if (auth.AuthenticationType == ProxyAuthenticationType.BasicAuth)
				proxy.Credentials = new NetworkCredential(auth.UserName, auth.Password);
			return proxy;
		}
	}
}
