/*
 * Adds server-to-server authentication headers to outgoing desktop API requests. AttachSessionInfo
 * reads the slave project Guid from the request's Properties and asks the injected session manager
 * for a matching session. It writes that session's encoded key as the session header, then copies
 * an optional master project Guid into its own header. InvalidateClientSession drops the session
 * for the server that handled the request behind a given response.
 */
using RentaZo.Desktop.Client.QuaroRex.SessionHandling;
using RentaZo.Security;
using RentaZo.Security.Client.DesktopApi;
using RentaZo.Security.WCF;
using System;
using System.Net.Http;

namespace RentaZo.Desktop.Client.QuaroRex.ServerToServerConnection
{
    /// <summary>
    /// The Desktop api implementation of a message agent for server 2 server translator sessions
    /// </summary>
    internal class ServerToServerDesktopApiMessageAgent : BaseDesktopApiMessageAgent
    {
        private IDesktopApiServerToServerSessionManager _serverSessionManager;

        public ServerToServerDesktopApiMessageAgent(IAnonymCallsCacheSelector anonymCallsCacheSelector, 
            IDesktopApiServerToServerSessionManager serverSessionManager
            , IProductVersionProvider versionProvider)
            : base(anonymCallsCacheSelector, versionProvider)
        {
            _serverSessionManager = serverSessionManager;
        }

        protected override void AttachSessionInfo(HttpRequestMessage request)
        {
            // The slave Guid is required: a missing property throws here, and a value of any other
            // type, such as a Guid held as a string, throws just below.
            if (!request.Properties.TryGetValue(ServerToServerCustomMessagePropertyNames.ServerProjectGuidOnSlave, out object guidObj))
                throw new InvalidOperationException("ServerToServerDesktopApiMessageAgent: Cannot authenticate without a server project guid.");

            if (!(guidObj is Guid serverProjectGuidOnSlave))
                throw new InvalidOperationException("ServerToServerDesktopApiMessageAgent: the slave server project guid is not valid.");

            AddSessionIdHeaderToRequest(request, GetSessionKey(serverProjectGuidOnSlave));
            AddMasterServerProjectGuidToRequest(request);
        }

        private void AddMasterServerProjectGuidToRequest(HttpRequestMessage request)
        {
            // Unlike the slave Guid, the master Guid is optional, so its absence leaves the
            // headers unchanged. A value that is not a Guid still throws.
            if (!request.Properties.TryGetValue(ServerToServerCustomMessagePropertyNames.ServerProjectGuidOnMaster, out object guidObj))
                return;

            if (!(guidObj is Guid serverProjectGuidOnMaster))
                throw new InvalidOperationException("ServerToServerDesktopApiMessageAgent: the master server project guid is not valid.");

            // The header is removed first so that an existing value is replaced rather than added
            // a second time.
            request.Headers.Remove(SecuritySessionCustomHeader.ServerProjectGuidOnMasterName);
            request.Headers.Add(SecuritySessionCustomHeader.ServerProjectGuidOnMasterName, serverProjectGuidOnMaster.ToString());
        }

        private string GetSessionKey(Guid serverProjectGuidOnSlave)
        {
            var session = _serverSessionManager.GetSessionForProjectUserOperation(serverProjectGuidOnSlave);
            SessionKey sessionKey = session.SessionKey;
            return sessionKey.GetStringEncoded();
        }

        /// <summary>
        /// The target comes from the RequestUri of the request that produced this response.
        /// </summary>
        protected override void InvalidateClientSession(HttpResponseMessage response)
        => _serverSessionManager.InvalidateSession(response.RequestMessage.RequestUri);        
    }
}
