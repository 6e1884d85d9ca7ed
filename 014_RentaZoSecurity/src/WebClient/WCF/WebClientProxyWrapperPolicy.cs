/*
 * Proxy policy that reacts to an invalid session by running the invalidator registered on
 * WebSecurityContext, ignoring the URL.
 */
using Bridarix.Utils.WCF.Client;
using RentaZo.Security;

namespace RentaZo.Security.WebClient.WCF
{
	internal class WebClientProxyWrapperPolicy : IProxyWrapperPolicy
	{
		#region IProxyWrapperPolicy Members

		public void InvalidateSecuritySessionAndTryRelogin(string url)
		{
			WebSecurityContext.ExecuteSessionInvalidator();
		}

		#endregion
	}
}
