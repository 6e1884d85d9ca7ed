/*
 * Adds authentication headers to outgoing WCF messages for server-to-server calls.
 * doAuthentication asks the shared ServerConnectionClientSessionManager for a session for the
 * slave-side project guid, then adds that session's encoded key as the session header. When a
 * master project guid is given, it also adds that guid as a second header. invalidateSession drops
 * the cached session by server address rather than by project, so every project using that address
 * loses its session.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using RentaZo.Security.WCF;
using RentaZo.Security.WebClient;
using RentaZo.Utils;
using Bridarix.Utils.WCF;
using RentaZo.Security.ServerConnectionClient;
using System.Collections.Generic;

namespace RentaZo.Security.Client.WCF
{
	/// <summary>
	/// Injects client sessions to RentaZo WCF calls, and handles session lifecycle.
	/// </summary>
	internal class ServerConnectionClientMessageInspector : ClientMessageInspectorBase
	{
        /// <summary>
        /// Project guid used to look up the session; authentication cannot proceed without it.
        /// </summary>
        private readonly Guid? serverProjectGuidOnSlave;
        /// <summary>
        /// Optional; when set, it is sent as an extra header after the session key.
        /// </summary>
        private readonly Guid? serverProjectGuidOnMaster;

        public ServerConnectionClientMessageInspector(HashSet<string> anonymMethods, Guid? serverProjectGuidOnSlave, Guid? serverProjectGuidOnMaster)
            : base(anonymMethods)
		{
            this.serverProjectGuidOnSlave = serverProjectGuidOnSlave;
            this.serverProjectGuidOnMaster = serverProjectGuidOnMaster;
		}

        protected override void doAuthentication(ref Message request)
        {
            // Without the slave guid there is no project to look up a session for, so any
            // authenticated call throws here.
            if (!serverProjectGuidOnSlave.HasValue)
                throw new InvalidOperationException("Cannot authenticate without a server project guid.");

            // The session header is added first, so the request always carries a session key
            // before any master guid header.
            addSessionIdHeaderToRequest(ref request, getSessionKey());

            if (serverProjectGuidOnMaster.HasValue)
                addMasterServerProjectGuidToRequest(ref request, serverProjectGuidOnMaster.Value);
        }

        private void addMasterServerProjectGuidToRequest(ref Message request, Guid guid)
        {
            var header = MessageHeader.CreateHeader(SecuritySessionCustomHeader.ServerProjectGuidOnMasterName,
                SecuritySessionCustomHeader.HeaderNamespace, guid);
            
            request.Headers.Add(header);
        }

        private string getSessionKey()
        {
			// Called only after doAuthentication has checked HasValue, so reading Value does not
			// throw here.
			var session = ServerConnectionClientSessionManager.Instance.GetSessionForProjectUserOperation(serverProjectGuidOnSlave.Value);
			return session.SessionKey.GetStringEncoded();
        }

		protected override void invalidateSession()
		{
			// Invalidation uses serverAddress rather than a project guid.
			ServerConnectionClientSessionManager.Instance.InvalidateSession(serverAddress);
		}
	}
}
