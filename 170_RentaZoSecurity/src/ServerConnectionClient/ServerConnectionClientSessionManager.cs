/*
 * Keeps one authenticated session per master server URL for server-to-server calls, in a
 * dictionary that ignores URL case. Initialize must run before Instance or any login or logout,
 * because getAuthManager reads the context provider through Instance, even when called from the
 * static Login. getSessionForMasterServer reuses a cached session while its key is valid and
 * otherwise logs in through the certificate login channel. Concurrent logins are merged through
 * AddOrUpdate, and a surplus session is logged out remotely. The version checks only consult
 * cached sessions and never log in.
 */
using System;
using System.Collections.Concurrent;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Client.WCF;
using RentaZo.Security.Client;
using RentaZo.Security.Server;
using Bridarix.Utils.WCF.Client;
using RentaZo.Security.WCF;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Security.ServerConnectionClient
{
    /// <summary>
    /// This class is used by rentaZo server to manage the
    /// server-to-server connection authentication sessions.
    /// </summary>
    public class ServerConnectionClientSessionManager
    {
        /// <summary>
        /// Null until Initialize runs; a second Initialize call replaces it and drops all cached
        /// sessions.
        /// </summary>
        private static ServerConnectionClientSessionManager instance;
        public static ServerConnectionClientSessionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new InvalidOperationException($"{nameof(ServerConnectionClientSessionManager)} has not yet been initialized.");
                }
                return instance;
            }
        }

        public static void Initialize(IServerToServerConnectionDAL serverToServerConnectionDAL, IServerToServerConnectionContextProvider serverToServerConnectionContextProvider)
        {
            instance = new ServerConnectionClientSessionManager(serverToServerConnectionDAL, serverToServerConnectionContextProvider);
        }

        private ServerConnectionClientSessionManager(IServerToServerConnectionDAL serverToServerConnectionDAL, IServerToServerConnectionContextProvider serverToServerConnectionContextProvider)
        {
            this.serverToServerConnectionDAL = serverToServerConnectionDAL;
            this.serverToServerConnectionContextProvider = serverToServerConnectionContextProvider;
            // With OrdinalIgnoreCase, URLs that differ only in letter case share one entry.
            sessions = new ConcurrentDictionary<string, ServerToServerSessionInfo>(StringComparer.OrdinalIgnoreCase);
        }

        private readonly IServerToServerConnectionDAL serverToServerConnectionDAL;
        private readonly IServerToServerConnectionContextProvider serverToServerConnectionContextProvider;
        private readonly ConcurrentDictionary<string, ServerToServerSessionInfo> sessions;

        /// <summary>
        /// Only the local entry is removed; unlike Logout, no remote logout is made.
        /// </summary>
        public void InvalidateSession(string serverUrl)
        {
            sessions.TryRemove(serverUrl, out _);
        }

        public bool IsMinimumRequirementMetByMasterServerVersion(MinRequiredVersion minRequiredVersion, string serverUrl)
        {
            // Without a cached session for the URL this returns false, even if the server would
            // meet the requirement; the cached key's validity is not checked.
            if (!sessions.TryGetValue(serverUrl, out ServerToServerSessionInfo session))
            {
                return false;
            }
            return minRequiredVersion.IsMinimumRequirementMetBy(session.MasterServerVersion);
        }

        public bool IsMasterServerVersionMinimum(RentaZoVersion version, string serverUrl)
        {
            if (!sessions.TryGetValue(serverUrl, out ServerToServerSessionInfo session))
            {
                return false;
            }
            return session.MasterServerVersion.IsVersionMinimum(version);
        }

        public ServerToServerSessionInfo GetSessionForProjectUserOperation(Guid serverProjectGuid)
        {
            // The right check comes first, before the master URL is looked up or any login
            // happens.
            AuthorizationManager.AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Connect);
            var masterServerUrl = serverToServerConnectionDAL.GetMasterServerForProject(serverProjectGuid);
            return getSessionForMasterServer(masterServerUrl);
        }

        /// <summary>
        /// If an existing session belongs to the given serverUrl, it is used,
        /// otherwise a new session will be created.
        /// </summary>
        private ServerToServerSessionInfo getSessionForMasterServer(string masterServerUrl)
        {
            // An entry is reused only while its key IsValid; a stale entry falls through to a
            // fresh login.
            if (sessions.TryGetValue(masterServerUrl, out var existingSession))
            {
                var sessionKey = existingSession.SessionKey;
                if (sessionKey.IsValid())
                {
                    return existingSession;
                }
            }

            // If we come here, the session should've been invalid, so we should retry login
            var currentSession = login(masterServerUrl);
            // AddOrUpdate replaces a stale entry stored under the URL, but keeps a valid one that
            // another thread has stored meanwhile.
            var mergedSession = sessions.AddOrUpdate(masterServerUrl, currentSession, (key, old) => old.SessionKey.IsValid() ? old : currentSession);

            // When the keys differ, the dictionary kept another thread's valid session and this
            // login is surplus. For example, threads A and B both find a stale entry; A stores
            // session a, B's update function sees a valid and keeps it, so B logs out b and
            // returns a.
            var mergedSessionKey = mergedSession.SessionKey;
            if (!mergedSessionKey.Equals(currentSession.SessionKey))
            {
                // if another thread succeeded in registering a different session with this URL, release the current session
                logoutSession(masterServerUrl, currentSession.SessionKey);
            }

            return mergedSession;
        }

        /// <summary>
        /// Returns true when a valid session exists or a retried login succeeds, and never throws.
        /// Any exception, including a failed login inside getSessionForMasterServer, is logged at
        /// info level and yields false.
        /// </summary>
        public bool TryGetSessionToMasterServer(string masterServerUrl)
        {
            bool success;
            try
            {
                var session = getSessionForMasterServer(masterServerUrl);
                var sessionKey = session.SessionKey;
                // getSessionForMasterServer can return a freshly logged-in session whose key it
                // did not check, so validity is tested again here.
                if (sessionKey.IsValid())
                {
                    success = true;
                }
                else
                {
                    // Force relogin then
                    var result = Login(masterServerUrl);
                    success = result.AuthResult == AuthenticationResult.Success;
                    // TryUpdate swaps in the new session only if the entry still equals the one
                    // read above. If another thread changed it, this login is logged out instead,
                    // yet success stays true.
                    if (success && !sessions.TryUpdate(masterServerUrl, new ServerToServerSessionInfo(result.SessionKey, result.ServerVersion ?? ServerMinVersions.Server2ServerChildServerConnection), session))
                    {
                        logoutSession(masterServerUrl, result.SessionKey);
                    }
                }
            }
            catch (Exception exc)
            {
                Log.WriteInfo($"Couldn't connect to the remote server ({masterServerUrl})", exc);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Create a new session, based on the certificate thumbprint.
        /// </summary>
        private ServerToServerSessionInfo login(string masterServerUrl)
        {
            // Any non-success result becomes NotAuthenticatedSecurityException; exceptions from
            // Login arrive already wrapped in ServerToServerCommunicationException.
            var loginResult = Login(masterServerUrl);
            if (loginResult.AuthResult != AuthenticationResult.Success)
            {
                throw new NotAuthenticatedSecurityException();
            }

            // A master that reports no version is assumed to have the minimum version for child
            // server connections.
            return new ServerToServerSessionInfo(loginResult.SessionKey, loginResult.ServerVersion ?? ServerMinVersions.Server2ServerChildServerConnection);
        }

        /// <summary>
        /// Static, but it still needs Initialize to have run, because getAuthManager goes through
        /// Instance. Every result, successful or not, is returned; only exceptions are converted,
        /// each wrapped in ServerToServerCommunicationException.
        /// </summary>
        public static LoginWithCertificateResult Login(string masterServerUrl)
        {
            try
            {
                var communicator = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IDesktopApiConnector>();
                // Blocks until the task completes; a faulted task surfaces as an
                // AggregateException, which the catch below wraps.
                communicator.TryAddServer(masterServerUrl, true).Wait();

                var authManager = getAuthManager(masterServerUrl);

                var clientProduct = new ClientProduct("rentaZoServer", ActivationHandler.GetMainProductVersion());
                // The UI culture comes from the current server session when one exists on this
                // call; otherwise the fixed default "en-gb" is sent.
                var loginInfo = new LoginWithCertificateClientInfo(
                    clientProduct,
                    Server.Session.HasSession ? Server.Session.Current.CurrentUICulture.TwoLetterISOLanguageName : "en-gb"
                    );
                var loginResult = authManager.Login(loginInfo);
                // Each outcome is only logged here; NoUserFoundWithCertificate gets its own
                // message.
                if (loginResult.AuthResult == AuthenticationResult.Success)
                {
                    Log.WriteInfo($"Successfully logged in to server {masterServerUrl}.");
                }
                else if (loginResult.AuthResult == AuthenticationResult.NoUserFoundWithCertificate)
                {
                    Log.WriteInfo($"Master server is available, but there is no user assigned to the certificate.");
                }
                else
                {
                    Log.WriteInfo($"User cannot be authenticated by the master server. AuthResult:{loginResult.AuthResult}");
                }
                return loginResult;
            }
            catch (Exception exc)
            {
                throw new ServerToServerCommunicationException(exc);
            }
        }

        /// <summary>
        /// Call if you want to log out the user with specific serverUrl.
        /// </summary>
        public void Logout(string masterServerUrl)
        {
            try
            {
                // For an unknown URL nothing is removed and no remote call is made.
                if (sessions.TryRemove(masterServerUrl, out var session))
                {
                    // The entry is removed from the dictionary before the remote logout.
                    logoutSession(masterServerUrl, session.SessionKey);
                }
            }
            catch (Exception exc)
            {
                // Wraps remote logout failures; by then the entry is already gone from the cache.
                throw new ServerToServerCommunicationException(exc);
            }
        }

        /// <summary>
        /// Call if you want to log out the user.
        /// </summary>
        private void logoutSession(string serverUrl, SessionKey sessionKey)
        {
            // Used both by Logout and to discard a surplus session after a concurrent login.
            var authManager = getAuthManager(serverUrl);
            authManager.LogOut(sessionKey.GetGuid());
        }

        private static IServerToServerConnectionLoginProvider getAuthManager(string serverUrl)
        {
            // A fresh connection context is created on each call, and both project GUIDs are
            // passed as null, so the channel carries no project.
            var context = Instance.serverToServerConnectionContextProvider.CreateContext();
            var authManager = WcfClientHelper.CreateChannelForServerConnection<IServerToServerConnectionLoginProvider>(serverUrl, RemotingObjectFactory.ChildServerConnectionManagerServerObjectName,
                serverProjectGuidOnSlave: null,
                serverProjectGuidOnMaster: null,
                secureClientConnectionContext: context);
            return authManager;
        }
    }
}
