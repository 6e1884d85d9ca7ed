namespace Bridarix.Utils.Net.Proxy
{
	public enum ProxyAuthenticationType
	{
		NoAuth,
		IntegregatedAuth,
		BasicAuth
	}
}
