/*
 * Proxy policy whose invalidate-and-relogin hook ignores the URL and does nothing, so no relogin
 * happens.
 */
using Bridarix.Utils.WCF.Client;
using RentaZo.Security;

namespace RentaZo.Security.WebClient.WCF
{
	internal class CPWebClientProxyWrapperPolicy : IProxyWrapperPolicy
	{
		#region IProxyWrapperPolicy Members

		public void InvalidateSecuritySessionAndTryRelogin(string url)
		{
		}

		#endregion
	}
}
