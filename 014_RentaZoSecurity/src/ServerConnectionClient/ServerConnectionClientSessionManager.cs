/*
 * Keeps one login session per master server for a server that connects to other servers as a
 * client, keyed by server URL without regard to letter case. Callers ask for a session by project
 * or by URL; a missing or no longer valid session triggers a certificate login through the
 * master's "ChildServerConnectionManager" endpoint, and the new session key is cached with the
 * master's reported version. The version checks only read what is cached and never log in.
 * Initialize must run before any other member, since Instance and the static Login both go through
 * the singleton.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Security;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Client.WCF;
using RentaZo.Security.Server;
using Bridarix.Utils.WCF.Client;
using Bridarix.Utils;
using RentaZo.Security.ServerConnectionClient.WCF;
using WcfClientHelper = RentaZo.Security.Client.WCF.Legacy.WcfClientHelper;

namespace RentaZo.Security.ServerConnectionClient.Legacy
{
	/// <summary>
	/// In server to server connection, if a server connects to another one,
	/// it acts as a client, because it calls the other server's interface.
	/// This class manages the sessions opened on the master servers.
	/// </summary>
	public class ServerConnectionClientSessionManager
	{
		#region singleton
		private static ServerConnectionClientSessionManager instance;

		public static ServerConnectionClientSessionManager Instance
		{
			get
			{
				// Each call to Initialize replaces the stored instance; until the first call,
				// every use of Instance throws.
				if (instance == null)
				{
					throw new InvalidOperationException("ServerConnectionClientSessionManager has not yet been initialized.");
				}

				return instance;
			}
		}

		public static void Initialize(IServerToServerConnectionDAL serverToServerConnectionDAL, IServerToServerConnectionContextProvider serverToServerConnectionContextProvider)
		{
			instance = new ServerConnectionClientSessionManager(serverToServerConnectionDAL, serverToServerConnectionContextProvider);
		}
		#endregion

        private readonly IServerToServerConnectionDAL serverToServerConnectionDAL;
		private readonly IServerToServerConnectionContextProvider serverToServerConnectionContextProvider;
        private readonly ConcurrentDictionary<string, ServerToServerSessionInfo> sessions;

        private ServerConnectionClientSessionManager(IServerToServerConnectionDAL serverToServerConnectionDAL, IServerToServerConnectionContextProvider serverToServerConnectionContextProvider)
        {
            this.serverToServerConnectionDAL = serverToServerConnectionDAL;
			this.serverToServerConnectionContextProvider = serverToServerConnectionContextProvider;
            sessions = new ConcurrentDictionary<string, ServerToServerSessionInfo>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Removes only the local cache entry and sends no logout to the master, so the next
        /// request for that URL logs in again.
        /// </summary>
        public void InvalidateSession(string serverUrl)
        {
            ServerToServerSessionInfo ignored;
            sessions.TryRemove(serverUrl, out ignored);
        }

		/// <summary>
		/// Checks if master server (same as the specified serverUrl) has a higher version number
		/// than the specified minumum version. If there is no session to the server,
		/// this function returns false.
		/// </summary>
		/// <param name="minRequiredVersion">minimum required version to satisfy the check</param>
		/// <param name="serverUrl">url of the master server</param>
		/// <returns>true if the master server version is >= the minumum required version, false otherwise</returns>
		public bool IsMinimumRequirementMetByMasterServerVersion(MinRequiredVersion minRequiredVersion, string serverUrl)
		{
			ServerToServerSessionInfo sessionInfo;
			if (!sessions.TryGetValue(serverUrl, out sessionInfo))
				return false;

			return minRequiredVersion.IsMinimumRequirementMetBy(sessionInfo.MasterServerVersion);
		}

        /// <summary>
        /// Like the check above, returns false when nothing is cached for the URL rather than
        /// logging in to find the version.
        /// </summary>
        public bool IsMasterServerVersionMinimum(RentaZoVersion version, string serverUrl)
        {
            ServerToServerSessionInfo sessionInfo;
            if (!sessions.TryGetValue(serverUrl, out sessionInfo))
                return false;

            return sessionInfo.MasterServerVersion.IsVersionMinimum(version);
        }

		public ServerToServerSessionInfo GetSessionForProjectUserOperation(Guid serverProjectGuid)
        {
			// The Connect right is asserted before the project's master URL is looked up, so a
			// caller without it triggers neither a lookup nor a login.
			AuthorizationManager.AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Connect);
            string masterServerUrl = serverToServerConnectionDAL.GetMasterServerForProject(serverProjectGuid);

			return this.getSessionForMasterServer(masterServerUrl);
		}

        private ServerToServerSessionInfo getSessionForMasterServer(string masterServerUrl)
        {
            ServerToServerSessionInfo existingSessionInfo;
            // A new login is needed both when nothing is cached and when the cached key is no
            // longer valid.
            if (!sessions.TryGetValue(masterServerUrl, out existingSessionInfo) || !existingSessionInfo.SessionKey.IsValid())
            {
                ServerToServerSessionInfo newSessionInfo = login(masterServerUrl);
                // Another thread may have stored a session for the same URL during the login. The
                // update keeps that stored session if its key is still valid, and otherwise
                // replaces it with the new one. For example, if two threads log in at once and the
                // first stores key A, the second finds A valid, keeps it, and gets A back.
                ServerToServerSessionInfo result = sessions.AddOrUpdate(masterServerUrl, newSessionInfo, (key, old) => old.SessionKey.IsValid() ? old : newSessionInfo);
                // When the stored session won the race, the session just opened is unused, so it
                // is logged out on the master instead of being left open.
                if (!result.SessionKey.Equals(newSessionInfo.SessionKey))
                {
                    // someone else connected to the server meanwhile, log off the session that we just opened
                    logoutSession(masterServerUrl, newSessionInfo.SessionKey);
                }

                return result;
            }

            return existingSessionInfo;
        }

        public bool TryGetSessionToMasterServer(string masterServerUrl)
        {
            try
            {
                var serverSessionInfo = getSessionForMasterServer(masterServerUrl);
                var sessionKey = serverSessionInfo.SessionKey;
                // getSessionForMasterServer already logs in when needed, so a valid key here means
                // success without a second login.
                if (sessionKey.IsValid())
                    return true;
                var loginResult = Login( masterServerUrl );
                if (loginResult.AuthResult != AuthenticationResult.Success)
                    return false;
                // The new session is stored only if the entry still holds the info read above; if
                // another thread changed it first, the extra session is logged out and the method
                // still reports success.
                if (!sessions.TryUpdate(masterServerUrl, new ServerToServerSessionInfo(loginResult.SessionKey, loginResult.ServerVersion ?? ServerMinVersions.Server2ServerChildServerConnection), serverSessionInfo))
                    logoutSession(masterServerUrl, loginResult.SessionKey);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed login inside getSessionForMasterServer, is
                // logged and turned into false instead of being thrown.
                Log.WriteInfo("Couldn't connect to the remote server (" + masterServerUrl + ")", ex);
                return false;
            }
        }

        private ServerToServerSessionInfo login(string masterServerUrl)
        {
            LoginWithCertificateResult loginResult = Login( masterServerUrl );
            // Unlike TryGetSessionToMasterServer, a failed authentication here becomes an
            // exception, so getSessionForMasterServer never caches an unauthenticated session.
            if (loginResult.AuthResult != AuthenticationResult.Success)
            {
                throw new NotAuthenticatedSecurityException();
            }

            //If the server does not return its version, assume the oldest version supporting server to server connection
            return new ServerToServerSessionInfo(loginResult.SessionKey, loginResult.ServerVersion ?? ServerMinVersions.Server2ServerChildServerConnection);
        }

		/// <summary>
		/// Logs in to the master server with the server's certificate.
		/// </summary>
		/// <returns>the result of the login</returns>
		public static LoginWithCertificateResult Login( string masterServerUrl )
		{
            try
            {
                IServerToServerConnectionLoginProvider authManager = (IServerToServerConnectionLoginProvider)Instance.GetAuthManager(masterServerUrl).GetTransparentProxy();
                // The UI culture of the caller's current session is passed to the master when
                // there is one; outside a session the fixed "en-gb" is used.
                string uiCulture = Server.Session.HasSession ? Server.Session.Current.CurrentUICulture.TwoLetterISOLanguageName : "en-gb"; //Get UI culture from child

                // The server identifies itself as "rentaZoServer" with its main product version;
                // the certificate used for the login comes from the channel context built in
                // GetAuthManager.
                var loginResult = authManager.Login(new LoginWithCertificateClientInfo(new ClientProduct("rentaZoServer", ActivationHandler.GetMainProductVersion()), uiCulture));

                if (loginResult.AuthResult == AuthenticationResult.Success)
                {
                    Log.WriteInfo("Successfully logged in to server " + masterServerUrl + ".");
                }
                else if (loginResult.AuthResult == AuthenticationResult.NoUserFoundWithCertificate)
                {
                    Log.WriteInfo("Master server is available, but there is no user assigned to the certificate.");
                }
                else
                {
                    Log.WriteInfo($"User cannot be authenticated by the master server. AuthResult:{loginResult.AuthResult}");
                }

                return loginResult;
            }
            catch (Exception ex)
            {
                // Every failure, including channel creation and the call to the master, surfaces
                // as a ServerToServerCommunicationException that wraps the original exception.
                throw new ServerToServerCommunicationException(ex);
            }
        }

        public void Logout(string masterServerUrl)
        {
            try
            {
                ServerToServerSessionInfo existingSessionInfo;
                // The entry is removed before the remote logout, so it stays removed even when the
                // logout call fails and the exception is rethrown.
                if (sessions.TryRemove(masterServerUrl, out existingSessionInfo))
                {
                    logoutSession(masterServerUrl, existingSessionInfo.SessionKey);
                }
            }
            catch (Exception ex)
            {
                throw new ServerToServerCommunicationException(ex);
            }
        }

        private void logoutSession(string serverUrl, SessionKey sessionKey)
        {
            ClientProxy<IServerToServerConnectionLoginProvider> authManager = Instance.GetAuthManager(serverUrl);
            IServerToServerConnectionLoginProvider wcfClient = (IServerToServerConnectionLoginProvider)authManager.GetTransparentProxy();
            wcfClient.LogOut(sessionKey.GetGuid());
        }

        private ClientProxy<IServerToServerConnectionLoginProvider> GetAuthManager(string serverUrl)
        {
	        string url = serverUrl;
            string endpointName = "ChildServerConnectionManager";
			// A fresh context and channel are created on every call; nothing here caches the
			// proxy.
			var context = this.serverToServerConnectionContextProvider.CreateContext();

			// The endpoint name is the one the server-side inspector requires for sessions opened
			// by child servers.
			return WcfClientHelper.CreateChannelForServerConnection<IServerToServerConnectionLoginProvider>(
					url,
					endpointName,
					null, null,
					null,
					context,
					TransferMode.Buffered);
        }
    }
}
