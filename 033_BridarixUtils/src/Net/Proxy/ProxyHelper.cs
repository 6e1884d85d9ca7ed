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

		/// <summary>
		/// One log line naming the request and the proxy it goes through.
		/// </summary>
		public static string GetLogForWebRequest(WebRequest request)
		{
			var proxy = request.Proxy;
			string via = proxy == null || proxy.IsBypassed(request.RequestUri) ? "direct" : "proxy " + proxy.GetProxy(request.RequestUri);
			return "Web request " + request.Method + " " + request.RequestUri + " (" + via + ")";
		}

		public static string GetLogForWebRequestError(WebRequest request, WebException exception)
		{
			return GetLogForWebRequest(request) + " failed: " + exception.Status + ", " + exception.Message;
		}
	}
}
