namespace Bridarix.Utils.WCF.Client
{
	/// <summary>
	/// Product hooks of a proxy wrapper: what to do when the server session has expired.
	/// </summary>
	public interface IProxyWrapperPolicy
	{
		void InvalidateSecuritySessionAndTryRelogin(string serverUrl);
	}
}
