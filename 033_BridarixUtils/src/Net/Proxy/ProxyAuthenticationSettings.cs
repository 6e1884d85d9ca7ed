namespace Bridarix.Utils.Net.Proxy
{
	/// <summary>
	/// How to log on to the proxy: not at all, as the Windows user, or with a name and password.
	/// </summary>
	public class ProxyAuthenticationSettings
	{
		public ProxyAuthenticationType AuthenticationType { get; private set; }
		public string UserName { get; private set; }
		public string Password { get; private set; }

		public static ProxyAuthenticationSettings CreateNoAuth()
		{
			return new ProxyAuthenticationSettings { AuthenticationType = ProxyAuthenticationType.NoAuth };
		}

		public static ProxyAuthenticationSettings CreateIntegratedAuth()
		{
			return new ProxyAuthenticationSettings { AuthenticationType = ProxyAuthenticationType.IntegregatedAuth };
		}

		public static ProxyAuthenticationSettings CreateBasicAuth(string userName, string password)
		{
			return new ProxyAuthenticationSettings { AuthenticationType = ProxyAuthenticationType.BasicAuth, UserName = userName, Password = password };
		}
	}
}
