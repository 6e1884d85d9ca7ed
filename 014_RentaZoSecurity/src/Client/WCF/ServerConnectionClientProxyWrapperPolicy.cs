/*
 * Proxy wrapper policy for server-connection channels: on request it invalidates the session for a
 * url and, when a slave project guid is known, asks the session manager for a new session straight
 * away.
 */
using System;
using System.ServiceModel.Dispatcher;
using Bridarix.Utils.WCF.Client;
using RentaZo.Security.ServerConnectionClient;

namespace RentaZo.Security.Client.WCF
{
    internal class ServerConnectionClientProxyWrapperPolicy : IProxyWrapperPolicy
    {
        private readonly Guid? serverProjectGuidOnSlave;
        private readonly Guid? serverProjectGuidOnMaster;

        public ServerConnectionClientProxyWrapperPolicy(Guid? serverProjectGuidOnSlave = null, Guid? serverProjectGuidOnMaster = null)
        {
            this.serverProjectGuidOnSlave = serverProjectGuidOnSlave;
            this.serverProjectGuidOnMaster = serverProjectGuidOnMaster;
        }

		/// <summary>
		/// The session returned by the manager is ignored; calling it only triggers a new login for
		/// the slave project. With no slave guid, only invalidation happens.
		/// </summary>
		public void InvalidateSecuritySessionAndTryRelogin(string url)
		{
            ServerConnectionClientSessionManager.Instance.InvalidateSession(url);

            if (serverProjectGuidOnSlave.HasValue)
                ServerConnectionClientSessionManager.Instance.GetSessionForProjectUserOperation(serverProjectGuidOnSlave.Value);
        }
    }
}
