/*
 * Handles a proxy wrapper's request to drop the security session by invalidating the current CAL
 * session through CALSecurityHelper.
 */
using Bridarix.Utils.WCF;
using Bridarix.Utils.WCF.Client;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Controls.CAL.WCF
{
	internal class CALProxyWrapperPolicy : IProxyWrapperPolicy
	{
		public void InvalidateSecuritySessionAndTryRelogin(string url)
		{
			CALSecurityHelper.InvalidateCurrentSessionSafe();
		}
	}
}
