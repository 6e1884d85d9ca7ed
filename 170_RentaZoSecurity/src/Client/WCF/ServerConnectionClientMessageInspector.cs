/*
 * Authenticates outgoing server-to-server WCF requests by adding a session id header taken from
 * ServerConnectionClientSessionManager for the slave-side project guid. When a master-side project
 * guid is also given, it adds that guid as a second header. The set of anonymous method names goes
 * straight to the base class. invalidateSession clears the manager's session for the base class's
 * serverAddress rather than for a project.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Security;

using RentaZo.Common;
using RentaZo.Security.MQBenchmarkClient;
using RentaZo.Security.ServerConnectionClient;
using RentaZo.Security.WCF;
using RentaZo.Common.Remoting;

namespace RentaZo.Security.Client.WCF
{
	internal class ServerConnectionClientMessageInspector : ClientMessageInspectorBase
	{
        private readonly Guid? serverProjectGuidOnSlave;
        private readonly Guid? serverProjectGuidOnMaster;

        public ServerConnectionClientMessageInspector(HashSet<string> anonymMethods, Guid? serverProjectGuidOnSlave, Guid? serverProjectGuidOnMaster)
            : base(anonymMethods)
        {
            this.serverProjectGuidOnSlave = serverProjectGuidOnSlave;
            this.serverProjectGuidOnMaster = serverProjectGuidOnMaster;
        }

		protected override void doAuthentication(ref Message request)
		{
            // The slave guid is checked before any header is added, so a missing guid fails the
            // request without leaving a partial set of headers.
            if (this.serverProjectGuidOnSlave == null)
			{
				throw new InvalidOperationException("Cannot authenticate without a server project guid.");
			}

            this.addSessionIdHeaderToRequest(ref request, this.getSessionKey());

            // The master guid is optional; when it is null, only the session id header is sent.
            if (this.serverProjectGuidOnMaster.HasValue)
			{
                this.addMasterServerProjectGuidToRequest(ref request, this.serverProjectGuidOnMaster.Value);
			}
		}

        private void addMasterServerProjectGuidToRequest(ref Message request, Guid guid)
        {
            request.Headers.Add(
                MessageHeader.CreateHeader(
                            SecuritySessionCustomHeader.ServerProjectGuidOnMasterName,
                            SecuritySessionCustomHeader.HeaderNamespace,
                            guid)
            );
        }

        private string getSessionKey()
        {
            // The cast relies on the null check in doAuthentication having run first. A session is
            // looked up, or obtained, per slave project guid.
            ServerToServerSessionInfo session = ServerConnectionClientSessionManager.Instance.GetSessionForProjectUserOperation((Guid)this.serverProjectGuidOnSlave);
            return session.SessionKey.GetStringEncoded();
        }

        protected override void invalidateSession()
        {
            // Invalidation is keyed by server address, not by project guid, so it affects every
            // project's session on that server.
            ServerConnectionClientSessionManager.Instance.InvalidateSession(this.serverAddress);
        }

    }
}
