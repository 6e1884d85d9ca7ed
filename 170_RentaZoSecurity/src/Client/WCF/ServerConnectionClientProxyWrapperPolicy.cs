/*
 * Gives the proxy wrapper its recovery step for server-to-server connections: it drops the session
 * for a URL and, when a slave-side project guid is known, requests a fresh session for that guid
 * at once.
 */
using System;

using Bridarix.Utils.WCF.Client;
using RentaZo.Security.ServerConnectionClient;


namespace RentaZo.Security.Client.WCF
{
	class ServerConnectionClientProxyWrapperPolicy : IProxyWrapperPolicy
	{
		private readonly Guid? serverProjectGuidOnSlave;
		private readonly Guid? serverProjectGuidOnMaster;

        public ServerConnectionClientProxyWrapperPolicy(Guid? serverProjectGuidOnSlave = null, Guid? serverProjectGuidOnMaster = null)
        {
			this.serverProjectGuidOnSlave = serverProjectGuidOnSlave;
			this.serverProjectGuidOnMaster = serverProjectGuidOnMaster;
        }

        public void InvalidateSecuritySessionAndTryRelogin(string url)
        {
			ServerConnectionClientSessionManager.Instance.InvalidateSession(url);

			// Without a slave guid, nothing is requested again, so the call only invalidates.
			if (this.serverProjectGuidOnSlave.HasValue)
			{
				ServerConnectionClientSessionManager.Instance.GetSessionForProjectUserOperation(this.serverProjectGuidOnSlave.Value);
			}
		}
	}
}
