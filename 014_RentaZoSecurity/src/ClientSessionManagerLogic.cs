/*
 * Keeps the desktop client's login state for each server it talks to. Entries are ServerInfo
 * objects held in one dictionary, loaded from the user profile when the instance is built and
 * written back through ClientSessionStore after most changes. ValidateAndGetUserSession is the
 * main path. It reuses or silently renews a stored session key, or else shows the login dialog in
 * a retry loop; a successful login is stored and the client registers for server push messages.
 * Most reads and writes of the dictionary happen under syncRoot. The other members invalidate or
 * log out sessions, answer role and version questions, and build localized login error texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Identity = System.Security.Principal.WindowsIdentity;
using System.Security.Principal;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using RentaZo.Common.Remoting;
using RentaZo.Common.Job;
using Microsoft.Extensions.DependencyInjection;
using System.Text.RegularExpressions;
using RentaZo.Common.Framework;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Client.Login.Oidc;
using RentaZo.Security.Server;
using Bridarix.Utils.Application;


namespace RentaZo.Security
{
	public partial class ClientSessionManagerLogic : SingletonBase<ClientSessionManagerLogic>, IClientSessionManager
    {
        /// <summary>
        /// Used only to fill the message shown for ServerVersionNotSupported in
        /// getLocalizedLoginMessage.
        /// </summary>
        private static readonly RentaZoVersion minServerVersionRequired = new RentaZoVersion("6.0");
        
        private string urlOfLocalComputer;
        /// <summary>
        /// Returned by both ServerSupportsWCF overloads whatever server is asked about. When it is
        /// false, logOut throws NotSupportedException, which the logoutServer methods swallow.
        /// </summary>
        private bool useWcf;
		private IUIHandlerForClientSessionManager uiHandler;
		private ILoginClientFactory loginClientFactory;
		/// <summary>
		/// Created on demand in loginToServer when still null, and replaced with a fresh instance
		/// on every pass of the login dialog loop in getNewUserSession.
		/// </summary>
		private IOidcLoginDesktopClient oidcLoginDesktopClient;
		/// <summary>
		/// Persistence for the server entries: read once in the constructor, written by
		/// saveServerInfosToUserProfile, and queried for profile copies in
		/// getServerInfoCloneAsProfileData.
		/// </summary>
		private ClientSessionStore clientSessionStore;
		private readonly IRemotingObjectFactory remotingObjectFactory;
		private readonly IServerKeyProvider serverKeyProvider;

		public static string CurrentUserName = string.Empty;
        /// <summary>
        /// Usually keyed by the server key from serverKeyProvider. SaveAndSetServerInfos keys
        /// entries by their Url, and tryLoginAndSaveUserSession keys them by UnifiedServerUrl.
        /// Lookups therefore try the key first and then fall back to scanning.
        /// </summary>
        private ServerInfos serverInfos = new ServerInfos();
        /// <summary>
        /// Guards serverInfos and the login flows. Lock is a reentrant monitor, so public methods
        /// that already hold it can call ValidateAndGetUserSession, which takes it again.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// GetServerVersion asks this cache before logging in to a not-logged-in server just to
        /// learn its version. When the call is declined, it reports version 0.0.0 instead of
        /// contacting the server again within the 4-second window.
        /// </summary>
        private readonly RequestCache serverVersionRequestHelper = new RequestCache(TimeSpan.FromSeconds(4));

        /// <summary>
        /// This flag is used to surpress the login dialog before the server is loaded,
        /// because the current project will be opened later, and maybe with another username.
        /// The flag should be actived only in Project.OpenAndAuthenticateAccordingProjectSettings.
        /// </summary>
		public bool SurpressLoginWindowUntilCurrentProjectOpen = false;
		/// <summary>
		/// When set, loading from and saving to the user profile are both skipped, so entries live
		/// only in memory for the process.
		/// </summary>
		public static bool UsedFromTSManagementTool = false;

        /// <summary>
        /// The remoting factory and server key provider come from the global container rather than
        /// from parameters; GetService yields null for an unregistered service. Loading happens
        /// under the lock so no caller sees a half-loaded dictionary.
        /// </summary>
        public ClientSessionManagerLogic(bool useWcf, IUIHandlerForClientSessionManager loginUIForClientSessionManager, ILoginClientFactory loginClientFactory, ClientSessionStore clientSessionStore)
        {
            this.useWcf = useWcf;
            this.uiHandler = loginUIForClientSessionManager;
			this.loginClientFactory = loginClientFactory;
            this.clientSessionStore = clientSessionStore;
            this.remotingObjectFactory = MSDependencyContainer.Instance.ServiceProvider.GetService<IRemotingObjectFactory>();
            this.serverKeyProvider = MSDependencyContainer.Instance.ServiceProvider.GetService<IServerKeyProvider>();

            lock (this.syncRoot)
            {
                this.urlOfLocalComputer = System.Net.Dns.GetHostName();
				// On a load failure the error is reported and the empty ServerInfos created by the
				// field initializer stays in place.
				this.loadServerInfosFromUserProfile();
			}
        }

        #region IClientSessionManager members
        public IEnumerable<ServerInfo> GetServerInfos()
        {
            // Select is lazy and runs without the lock, so each enumeration reads the dictionary
            // as it is at that moment.
            return this.serverInfos.Select(s => s.Value.CloneSimple());
        }

        public ServerInfo GetServerInfo(string serverUrl)
        {
            // Goes through the same key-then-case-insensitive lookup as the other getters,
            // returning a CloneSimple of the match or null.
            return this.getServerInfo(serverUrl, ServerInfo.CloneSimple);
        }

        public ServerInfo GetServerInfoAsProfileData(string serverUrl)
        {
            // The stored entry is only used to find the Url. The result is built from the
            // persisted record with that Url, or is null if the store has none.
            return this.getServerInfo(serverUrl, getServerInfoCloneAsProfileData);
        }

		private ServerInfo getServerInfoCloneAsProfileData(ServerInfo source)
		{
			// Matches the persisted record by exact Url string, unlike the case-insensitive
			// fallback in getServerInfo.
			var psi = this.clientSessionStore.GetPersistedServerInfos().FirstOrDefault(psi => psi.Url == source.Url);
			if (psi is null)
			{
				return null;
			}
			return new ServerInfo(psi);
		}

        /// <summary>The server logins as a list keyed by server URL (120's user information page edits it and saves it back).</summary>
        public ServerInfoDictionary LoadAndGetServerInfos()
        {
            // Keyed by Url; if two entries share a Url, the one enumerated last wins.
            var result = new ServerInfoDictionary();
            foreach (ServerInfo si in this.GetServerInfos())
                result[si.Url] = si;
            return result;
        }

        public void SaveAndSetServerInfos(ServerInfoDictionary newServerInfos)
        {
            this.SaveAndSetServerInfos(newServerInfos.Values);
        }

        /// <summary>
        /// Replaces every entry under the lock and keys each by its Url, not by the server key,
        /// then persists. An empty input clears all entries and saves an empty list.
        /// </summary>
        public void SaveAndSetServerInfos(IEnumerable<ServerInfo> newServerInfos)
        {
            lock (this.syncRoot)
            {
                this.serverInfos.Clear();
                foreach (ServerInfo si in newServerInfos)
                    this.serverInfos.AddOrOverwrite(si.Url, si.CloneSimple());
				this.saveServerInfosToUserProfile();
			}
        }

        public void SaveServerInfosToUserProfile()
        {
			// Public entry point; unlike SaveAndSetServerInfos it does not take the lock.
			this.saveServerInfosToUserProfile();
		}

		public void DeleteServerInfo(string urlOfServer)
		{
			// Looks the entry up the same way as GetServerInfo, so an unknown URL does nothing and
			// nothing is saved.
			var serverInfo = this.GetServerInfo(urlOfServer);
			if (serverInfo == null)
				return;

			lock (this.syncRoot)
			{
				// A live session is ended on the server before its entry goes away; logoutServer
				// also marks the entry not logged in even if the server call fails.
				if (serverInfo.IsLoggedIn())
					this.logoutServer(serverInfo);
			}

			// Removed by the key the lookup tries first, else by the raw URL it falls back to
			// (entries set from a list are stored under their URL).
			if (!this.serverInfos.Remove(this.serverKeyProvider.GetServerKey(urlOfServer)))
				this.serverInfos.Remove(urlOfServer);
			// Persists the dictionary without the removed entry.
			this.saveServerInfosToUserProfile();
		}

		public void DeleteServerInfo(ServerInfo serverInfo)
		{
			// Deletes by the entry's Url, so the same key and fallback rules apply.
			this.DeleteServerInfo(serverInfo.Url);
		}

		public void AddOrUpdateServerInfo(ServerInfo newServerInfo)
        {
			// A new key just adds the entry. For an existing key, the delegate first invalidates
			// the session still stored under that key, then replaces the entry; the dictionary is
			// saved either way.
			var serverKey = this.serverKeyProvider.GetServerKey(newServerInfo.Url);

			this.serverInfos.AddOrUpdate(serverKey, newServerInfo, (x, sinfo) =>
			{
				this.InvalidateClientSession(sinfo.Url);
				return newServerInfo;
			});

			this.saveServerInfosToUserProfile();
		}

		private ServerInfo getServerInfo(string serverUrl, Func<ServerInfo, ServerInfo> clone)
        {
			var serverKey = this.serverKeyProvider.GetServerKey(serverUrl);

			if (!this.serverInfos.TryGetValue(serverKey, out ServerInfo sInfo))
			{
				// uppercase/lowercase miatt keresunk egyszer 
				foreach (var oldServerKey in this.serverInfos.Keys)
				{
					if (string.Equals(oldServerKey, serverUrl, StringComparison.InvariantCultureIgnoreCase))
					{
						sInfo = this.serverInfos[oldServerKey];
						return clone(sInfo);
					}
				}
				return null;
			}
			return clone(sInfo);
		}
        #endregion

        #region LoadAndSaveServerInfosToUserProfile

        /// <summary>
        /// Replaces the whole dictionary with what the store returns; any exception is reported
        /// through the resource-id message and the previous dictionary is kept.
        /// </summary>
        private void loadServerInfosFromUserProfile()
		{
            if (UsedFromTSManagementTool)
                return;
			try
			{
				this.serverInfos = this.clientSessionStore.LoadServerInfosFromUserProfile();
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Security.ClientSessionManager.loadServerInfosToUserProfile.text", true);
			}
		}

        /// <summary>
        /// Writes the current entries as produced by GetServerInfos, so each saved item is a
        /// CloneSimple of the stored one.
        /// </summary>
        private void saveServerInfosToUserProfile()
		{
            if (UsedFromTSManagementTool)
                return;

            this.clientSessionStore.Save(this.GetServerInfos());
		}
        #endregion

        #region Login and validate

        public SessionKey ValidateAndGetUserSession(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Normal, SessionLookupMode sessionLookupMode = SessionLookupMode.Legacy)
		{
            // Shorthand with no forced user and none of the force/change flags.
            return this.ValidateAndGetUserSession(serverUrl, guiBehavior, null, false, false, false, sessionLookupMode: sessionLookupMode);
        }

		/// <summary>
		/// Returns a session key for the server or throws. Under the lock it finds the stored
		/// entry, widens the search in DesktopApi mode, and applies a forced user. It then tries to
		/// renew the stored session. Outside the lock it may run the login dialog. Every return is
		/// of a key whose IsValid is true. Other outcomes end in NotAuthenticatedSecurityException,
		/// or in the original exception with NoGuiOnError.
		/// </summary>
		public SessionKey ValidateAndGetUserSession(string serverUrl, RemotingGuiBehavior guiBehavior, IForcedLoginUserData fixedUser,
									bool showSuppressLoginWarning = false, bool forceLogin = false, bool changeUser = false, SessionLookupMode sessionLookupMode = SessionLookupMode.Legacy)
		{
			var username = string.Empty;

			var serverKey = this.serverKeyProvider.GetServerKey(serverUrl);

			// User data recorded for a local copy of this server; it acts as the forced user when
			// no fixedUser is passed in.
			var localCopyUserData = LoginHelper.GetLocalCopyUserData(serverUrl);

			var hasForcedUserInLocalCopyOrParam = fixedUser != null || localCopyUserData != null;

			try
			{
				ServerInfo serverSavedInfo;
				LoginResult foundLoginResult = null; // Needed for forced login, so it can show correct message
				var hasUnresolvableError = false;

				// Built for the server key; replaced below when a DesktopApi match is stored under
				// a different URL.
				ILoginClient loginClient = this.loginClientFactory.CreateLoginClient(serverKey);

				lock (this.syncRoot)
				{
					if (!this.serverInfos.TryGetValue(serverKey, out serverSavedInfo))
						serverSavedInfo = null;

					if (sessionLookupMode == SessionLookupMode.DesktopApi)
						TryFindSeverInfoForDesktopApiConnection(serverKey, ref serverSavedInfo);

					if (hasForcedUserInLocalCopyOrParam && fixedUser == null)
						fixedUser = localCopyUserData;

					// A stored entry that belongs to another user is dropped. It is not reused,
					// and username stays empty for the dialog.
					if (hasForcedUserInLocalCopyOrParam && !IsForcedLoginUserEqualsWithStored(serverSavedInfo, fixedUser))
						serverSavedInfo = null;

					// changeUser skips reuse entirely, so the dialog opens with no prefilled
					// username.
					if (serverSavedInfo != null && !changeUser)
					{
						username = serverSavedInfo.Username;

						if (IsLoginUrlUpdateNeededForDesktopApi(sessionLookupMode, serverKey, serverSavedInfo))
							loginClient = this.loginClientFactory.CreateLoginClient(serverSavedInfo.Url);

						// An unresolvable renewal failure, such as unsupported versions or an
						// expired password, sets hasUnresolvableError so the dialog below is
						// skipped.
						var renewedSessionKey = this.renewExpiredUserSession(loginClient, serverSavedInfo, guiBehavior, out hasUnresolvableError);
						if (renewedSessionKey.IsValid())
							return renewedSessionKey;
					}
				}

				bool errorDisplayed = false;
				// The non-short-circuit | gives the same result as || here. The dialog runs unless
				// it is suppressed until the project opens, and forceLogin overrides that
				// suppression.
				if (!hasUnresolvableError && (!this.SurpressLoginWindowUntilCurrentProjectOpen | forceLogin))
				{   
					var newSessionKey = this.getNewUserSession(loginClient,
										hasForcedUserInLocalCopyOrParam, fixedUser, username, guiBehavior, showSuppressLoginWarning, forceLogin, out errorDisplayed, out foundLoginResult);

					if (newSessionKey.IsValid())
					{
						//
						// If the session is valid, DOUBLE CHECK and try to refresh server info
						// because it can be happened that the user logged in on another client in the mean time.
						// It happens in SimpleWorkflow. (Task server is the directorServer logs in as a user to job workflow projects.)
						//
						if (fixedUser == null)
						{
							return newSessionKey;
						}
						// The dictionary is read again because the login just stored a new entry.
						// If the entry under serverKey does not match the forced user, the valid
						// key is not returned and the method ends in
						// NotAuthenticatedSecurityException.
						if (this.serverInfos.TryGetValue(serverKey, out serverSavedInfo) && IsForcedLoginUserEqualsWithStored(serverSavedInfo, fixedUser))
						{
							return newSessionKey;
						}
					}
				}

				// If we arrived here, the session key was invalid
				// At this point, we should display a detailed message,
				// because this is an error that could not be resolved by the user
				if (!errorDisplayed && foundLoginResult != null && foundLoginResult.AuthResult == AuthenticationResult.LoginConnectionLimitReached
                                                           && guiBehavior != RemotingGuiBehavior.NoGuiOnError)
				{
					// Only the connection-limit result gets a message here, and only when
					// getNewUserSession has not shown one already.
					DisplayLoginError(serverKey, foundLoginResult.AuthResult, SessionKey.InvalidSessionKey,
						new LoginExtraInfo(foundLoginResult.ServerVersion, foundLoginResult.MinClientVersion));
				}
			}
			catch (Exception ex)
			{
				// Decides which GUI behaviors still show a message: Normal always,
				// NoGuiOnConnectError only for errors that are not server communication errors.
				bool isServerError = ExceptionHandlerHelper.IsServerCommunicationError(ex, false);
				//Not to show a message to the user. Except to right click on job workgroup, then there is task server address in the projectItemView.
				if (guiBehavior == RemotingGuiBehavior.Normal ||
					((!isServerError && guiBehavior == RemotingGuiBehavior.NoGuiOnConnectError)))
				{
					// HandleException shows its own box for format, web and invalid-session
					// errors; anything else is logged and passed to the general exception handler.
					if (!this.HandleException(ex, serverKey))
					{
						var logMessage = FormatLoginErrorMessage(serverKey);
						Bridarix.Utils.Log.WriteWarning("loginServer Error", ex, "ClientSessionManager", GetUserName(serverKey));
                        using (DisableThreadUIScope.TurnOff())
                        {
                            ExceptionHandler.Instance.ProcessException(ex, logMessage, false);
                        }
					}
				}
				// With NoGuiOnError the caller gets the original exception; all other behaviors
				// fall through to NotAuthenticatedSecurityException.
				if (guiBehavior == RemotingGuiBehavior.NoGuiOnError)
					throw;
			}

			throw new NotAuthenticatedSecurityException();
		}

        private bool IsLoginUrlUpdateNeededForDesktopApi(SessionLookupMode sessionLookupMode, string urlOfServer, ServerInfo sinfo)
        {
            // True only in DesktopApi mode when the entry found is stored under a URL other than
            // the requested key, so the login client must target the entry's own URL.
            return sessionLookupMode == SessionLookupMode.DesktopApi && sinfo.Url != urlOfServer;
        }

        /// <summary>
        /// Tries to find server info entry for direct API connection, by only the instance ID part of the URLs and no any other connection pattern.
        /// Found session info will be used when expired. No direct renewal is done before sending API calls.
        /// Server informations saved from direct API connections will be handled separatedly, so that the web client sessions will always be preferred.
        /// To get this session user name and password must be the same as the stored one.
        /// </summary>
        /// <param name="serverAddress">Server address in any formats. It can be raw http(s)://host:port or UNC like http(s)://host:port/InstanceId </param>
        /// <param name="serverSavedInfo">Server information prepared for DesktopServer API connection.</param>
        private void TryFindSeverInfoForDesktopApiConnection(string serverAddress, ref ServerInfo serverSavedInfo)
        {
            // A stored entry that already has a valid key is kept as it is.
            if (serverSavedInfo != null && serverSavedInfo.SessionKey.IsValid())
                return;

            DesktopApiAddressHelper.GetServerInstanceUrlParts(serverAddress, out var schemeHostPort, out var port, out var instanceId, out _);
            var hasInstanceId = !string.IsNullOrEmpty(instanceId);
            var scheme_HostPortPattern = "^" + Regex.Escape(schemeHostPort) + @":(\d+)";
            var patternToCheck = hasInstanceId
                        ? scheme_HostPortPattern + "/" + Regex.Escape(instanceId) + "$"
                        : scheme_HostPortPattern + "$";

            // Sorting by SessionRenewalTime ascending and taking the last match picks the most
            // recently renewed entry among those whose key fits the pattern.
            var sessionInfoForDirectApi = 
                        this.serverInfos.OrderBy(serverInfo => serverInfo.Value.SessionRenewalTime)
                                        .Where(info => Regex.IsMatch(info.Key, patternToCheck, RegexOptions.IgnoreCase))
                                        .Select(kvp => kvp.Value)
                                        .LastOrDefault();

            // The match wins when nothing was stored under the exact key, or when it was renewed
            // later than the stored entry, which at this point has no valid key.
            if (serverSavedInfo == null && sessionInfoForDirectApi is not null)
            {
                serverSavedInfo = sessionInfoForDirectApi;
            }
            else if (sessionInfoForDirectApi is not null
                    && sessionInfoForDirectApi.SessionRenewalTime > serverSavedInfo.SessionRenewalTime)
            {
                serverSavedInfo = sessionInfoForDirectApi;
            }
        }

        public static bool ValidateServerConnection(string urlOfServer, bool forceLogin = false, SessionLookupMode sessionLookupMode = SessionLookupMode.Legacy)
		{
			try
			{
				// Goes through ClientSessionManager.Instance with Normal GUI behavior; only
				// NotAuthenticatedSecurityException is turned into false, other exception types
				// propagate.
				var sessionKey = ClientSessionManager.Instance.ValidateAndGetUserSession(urlOfServer, RemotingGuiBehavior.Normal, null,
                            false, forceLogin, false, sessionLookupMode: sessionLookupMode);

                if (sessionKey.IsValid())
					return true;
				return false;
			}
			catch (NotAuthenticatedSecurityException)
			{
				return false;
			}
		}

		public static bool IsForcedLoginUserEqualsWithStored(ServerInfo serverInfo, IForcedLoginUserData forcedLoginUser)
		{
			// False when either side is null, so a missing stored entry never counts as the forced
			// user.
			if (serverInfo == null || forcedLoginUser == null)
				return false;

			// When the forced user's origin type equals the stored type from before OIDC
			// migration, the user may have been recorded under the old scheme, so only the names
			// are compared.
			bool isForcedUserCouldBeProcessedBeforeOidc = forcedLoginUser.UserOriginType == serverInfo.UserOriginTypeBeforeOidcMigration;		
			
			// Username comparison uses string ==, which is ordinal and case-sensitive; "Alice" and
			// "alice" differ.
			if (!forcedLoginUser.HasAllInformation || isForcedUserCouldBeProcessedBeforeOidc)
				return forcedLoginUser.Username == serverInfo.Username;

			// With full information the username, origin description and origin type must all
			// agree; an empty description on either side matches anything.
			bool originDescriptionIsEqual = isOriginDescriptionEquals(forcedLoginUser.OriginDescription, serverInfo.UserOriginDescription);
			bool originTypeIsEqual = forcedLoginUser.UserOriginType == serverInfo.UserOriginType;

			return forcedLoginUser.Username == serverInfo.Username && originDescriptionIsEqual && originTypeIsEqual;
		}	

		/// <summary>
		/// Checks if a login dialog user equals with a user used to login probably from another session.
		/// </summary>
		public static bool IsForcedLoginUserEqualsWithUser(IForcedLoginUserData forcedLoginUser, LoginMode loginMode, string username = "")
		{
			// Compares a forced user with the user a login mode would produce. The username
			// parameter, or the current Windows identity for Windows mode, is split into a domain
			// part and a name before the origin rules are applied.
			var originDescription = string.Empty;
			var fixedUserName = forcedLoginUser.Username;
			if (loginMode == LoginMode.Windows && string.IsNullOrEmpty(username))
			{
				// WindowsIdentity is disposable, hence the using declaration; a null identity
				// leaves the username empty.
				using var current = Identity.GetCurrent();
				username = current?.Name ?? string.Empty;
			}
			var username2 = username;
			// Exactly one backslash splits the name: "CORP\alice" gives origin "CORP" and name
			// "alice". Names with no backslash or with several stay whole and have an empty
			// origin.
			var nameparts = username.Split('\\');
			if (nameparts.Length == 2)
			{
				originDescription = nameparts[0];
				username2 = nameparts[1];
			}

			if (!forcedLoginUser.HasAllInformation)
			{
				// Without full forced-user information only the name part is compared, ordinally.
				return fixedUserName == username2;
			}

			// AD and LDAP users match Windows mode exactly or any mode with the general
			// username/password flag. Local users need the local flag and no domain part. OIDC
			// users need exactly Oidc mode.
			bool originTypeIsEqual = (forcedLoginUser.UserOriginType == OriginType.AD || forcedLoginUser.UserOriginType == OriginType.LDAP) && (loginMode == LoginMode.Windows || loginMode.HasFlag(LoginMode.GeneralUsernamePassword));
	
			originTypeIsEqual = originTypeIsEqual || (forcedLoginUser.UserOriginType == OriginType.Local &&
						loginMode.HasFlag(LoginMode.LocalUsernamePassword) && string.IsNullOrEmpty(originDescription));

			originTypeIsEqual = originTypeIsEqual || (forcedLoginUser.UserOriginType == OriginType.Oidc && loginMode == LoginMode.Oidc);

			bool originDescriptionIsEqual = isOriginDescriptionEquals(forcedLoginUser.OriginDescription, originDescription);

			return fixedUserName == username2 && originDescriptionIsEqual && originTypeIsEqual;
		}

		private static bool isOriginDescriptionEquals(string origin1, string origin2)
		{
			// Empty or null on either side counts as equal; otherwise the comparison is
			// case-insensitive.
			return string.IsNullOrEmpty(origin1)
					|| string.IsNullOrEmpty(origin2)
					|| origin1.Equals(origin2, StringComparison.InvariantCultureIgnoreCase);
		}

		public SessionKey TryChangeAndSaveUserSession(string serverUrl)
		{
			// forceLogin and changeUser are both true, so the stored session is not reused, the
			// project-open suppression is ignored and the dialog opens with no username.
			return this.ValidateAndGetUserSession(serverUrl, RemotingGuiBehavior.Normal, null, false, true, true);
		}

		public SessionKey TryLoginAndSaveUserSession(LoginDialogSettings loginOptions, out LoginResult loginResult)
		{
			lock (this.syncRoot)
			{
				// The login client targets UnifiedServerUrl, the same URL the new entry will be
				// stored under.
				var loginClient = this.loginClientFactory.CreateLoginClient(loginOptions.UnifiedServerUrl);
				return this.tryLoginAndSaveUserSession(loginOptions, loginClient, out loginResult);
			}
		}

		private SessionKey tryLoginAndSaveUserSession(LoginDialogSettings loginOptions, ILoginClient loginClient, out LoginResult loginResult)
		{
			// Captured before logging in so the earlier session can be ended once the new one is
			// stored.
			var prevServerInfo = this.GetServerInfo(loginOptions.UnifiedServerUrl);
			SessionKey sessionKey = this.loginToServer(loginOptions, loginClient, out loginResult);

			if (sessionKey.IsValid())
			{
				var serverUrl = loginOptions.UnifiedServerUrl;

				var serverPrincipal = this.getServerPrincipal(loginResult.UserInfo.UserName, loginResult.UserInfo.Roles);

				var newServerInfo = new ServerInfo(serverUrl, loginResult, loginOptions.Password, sessionKey, serverPrincipal);

				// Stored under UnifiedServerUrl as given, not under the server key, then persisted
				// immediately.
				this.serverInfos.AddOrOverwrite(serverUrl, newServerInfo);
				this.saveServerInfosToUserProfile();

				// Ends the earlier server session only when the new key differs from it; a
				// same-key result is left alone.
				if (prevServerInfo != null && !prevServerInfo.SessionKey.Equals(sessionKey))
					this.logoutServer(prevServerInfo);
			}
			return sessionKey;
		}

		private SessionKey loginToServer(LoginDialogSettings loginOptions, ILoginClient loginClient, out LoginResult loginResult)
		{
			// Windows is checked first, so a mode value that also has a username/password flag
			// logs in with Windows and ignores the typed credentials.
			if (loginOptions.SelectedAuthenticationType.HasFlag(LoginMode.Windows))
			{
				loginResult = loginClient.Login(new WinFormsClientLoginParam(null, null, false, LoginMode.Windows), null);
			}
			else if (loginOptions.SelectedAuthenticationType.HasFlag(LoginMode.GeneralUsernamePassword) || 
				loginOptions.SelectedAuthenticationType.HasFlag(LoginMode.LocalUsernamePassword))
			{
				loginResult = loginClient.Login(new WinFormsClientLoginParam(loginOptions.UserName, loginOptions.Password, loginOptions.PasswordIsHashed, loginOptions.SelectedAuthenticationType), null);
			}
			else if (loginOptions.SelectedAuthenticationType.HasFlag(LoginMode.Oidc))
			{
				// Reuses an existing OIDC client; getNewUserSession normally creates a fresh one
				// for each dialog pass before this runs.
				this.oidcLoginDesktopClient ??= this.uiHandler.CreateOidcLoginDesktopClient(new OidcLoginClient(loginClient.AuthenticationProvider));
				loginResult = this.oidcLoginDesktopClient.Login();
			}
			else
			{
				// Any mode without the Windows, username/password or Oidc flags is rejected.
				throw new ArgumentException("Login mode is not supported.");
			}

			return loginResult.SessionKey;
		}

		/// <summary>
		/// Renews without a dialog. A still-valid key is returned as it is. A server that needs no
		/// login gets the anonymous key. Otherwise the client logs in again with the stored
		/// username, password or hash and login mode. hasUnresolvableError tells the caller whether
		/// showing the dialog could help.
		/// </summary>
		private SessionKey renewExpiredUserSession(ILoginClient loginClient, ServerInfo sinfo, RemotingGuiBehavior guiBehavior, out bool hasUnresolvableError)
		{
			hasUnresolvableError = false;
			if (sinfo.SessionKey.IsValid())
				return sinfo.SessionKey;

			var isHash = sinfo.Password.IsHashed;
			var passwordHash = sinfo.PasswordOrPasswordHash;
			var username = sinfo.Username;

			if (!loginClient.LoginRequired())
				return SessionKey.AnonymousSessionKey;

			var loginResult = loginClient.Login(new WinFormsClientLoginParam(username, passwordHash, isHash, sinfo.LoginMode), null);
			var newSessionKey = loginResult.SessionKey;

			// A failed key is stored only with NoGuiOnError; otherwise the entry keeps its old key
			// until InvalidateClientSession below.
			if (newSessionKey.IsValid() || guiBehavior == RemotingGuiBehavior.NoGuiOnError)
				sinfo.SessionKey = newSessionKey;

			if (newSessionKey.IsValid())
			{
				var serverPrincipal = this.getServerPrincipal(loginResult.UserInfo.UserName, loginResult.UserInfo.Roles);
				// Saved only when UpdateAfterRenewal reports that the entry changed.
				if (sinfo.UpdateAfterRenewal(loginResult, serverPrincipal))
					this.saveServerInfosToUserProfile();

				this.onNewSessionEstablished(sinfo.Url, sinfo.ServerVersion);
				return newSessionKey;
			}
			// If login failed, then the session must be invalidated
			this.InvalidateClientSession(sinfo.Url);

			// An expired password is shown here because the caller will skip the dialog for this
			// unresolvable result.
			if (loginResult.AuthResult == AuthenticationResult.PasswordExpired && guiBehavior != RemotingGuiBehavior.NoGuiOnError)
			{
				var serverKey = this.serverKeyProvider.GetServerKey(loginClient.ServerUrl);
				DisplayLoginError(serverKey, loginResult.AuthResult, SessionKey.InvalidSessionKey, new LoginExtraInfo(loginResult.ServerVersion, loginResult.MinClientVersion));
			}

			hasUnresolvableError = IsErrorUnresolvable(loginResult);
			return SessionKey.InvalidSessionKey;
		}

		/// <summary>
		/// Runs the interactive login under the lock. It returns the anonymous key when no login is
		/// needed. Otherwise it loops: show the dialog, try the login, and on failure show the
		/// error and open the dialog again. Cancelling the dialog ends the loop with the invalid
		/// key.
		/// </summary>
		private SessionKey getNewUserSession(ILoginClient loginClient, bool useFixedUsername, IForcedLoginUserData fixedUser,
			string username, RemotingGuiBehavior guiBehavior, bool showSuppressLoginWarning, bool forceLogin, out bool errorDisplayed, out LoginResult loginResult)
		{
			var serverKey = this.serverKeyProvider.GetServerKey(loginClient.ServerUrl);

			errorDisplayed = false;
			loginResult = null;
			lock (this.syncRoot)
			{
				SessionKey sessionKey = SessionKey.InvalidSessionKey;

				if (!loginClient.LoginRequired())
					return SessionKey.AnonymousSessionKey;

				// A forced user's name replaces the stored one only when the caller said a forced
				// user applies.
				if (useFixedUsername && fixedUser != null)
					username = fixedUser.Username;

				LoginDialogSettings loginOptions = null;
				bool showTryAgainDialog = true;
                while (showTryAgainDialog)
				{
					showTryAgainDialog = false;

					// We need this variable before the login dialog is showed, so we can detect
					// changing from not windows auth. mode to windows auth. mode. In this case the
					// old username must be removed from the textbox.
					bool suppressAutoLoginWindowsAuth = !forceLogin
														// In case of project selection server must be specified -> suppress auto-login
														&& (showSuppressLoginWarning
															|| (GlobalServiceManager.Instance.BaseServices.Application != null 
															&& GlobalServiceManager.Instance.BaseServices.Application.CurrentProject != null));

					// In project selection dialog current active project could 
					// be null, because SuppressAutoLoginWindowsAuth is not effective
					// in CanAutoLoginWinAuth method. We must check suppressAutoLoginWindowsAuth.
					// We disable auto-login only in case of login dialog.

					this.oidcLoginDesktopClient = this.uiHandler.CreateOidcLoginDesktopClient(new OidcLoginClient(loginClient.AuthenticationProvider));

					// loginOptions from the previous pass are passed back, so a retry opens with
					// what the user entered before.
					LoginDialogParams loginDialogParams = new LoginDialogParams(serverKey, username, fixedUser, false, loginOptions, false,
						suppressAutoLoginWindowsAuth, this.oidcLoginDesktopClient.IsOidcLoginEnabled());

					using (DisableThreadUIScope.TurnOff())
					{
						loginOptions = this.uiHandler.ShowLoginDialog(loginDialogParams);
					}

					// Null means the dialog was dismissed; the loop then ends because
					// showTryAgainDialog is already false.
					if (loginOptions != null)
					{
						sessionKey = this.tryLoginAndSaveUserSession(loginOptions, loginClient, out loginResult);
                        
                        // With NoGuiOnError a failed attempt shows nothing and the loop ends after
                        // one try.
                        if (!sessionKey.IsValid() && guiBehavior != RemotingGuiBehavior.NoGuiOnError)
						{
							DisplayLoginError(serverKey, loginResult.AuthResult, sessionKey, new LoginExtraInfo(loginResult.ServerVersion, loginResult.MinClientVersion));
							errorDisplayed = true;

							// A newly created OIDC user and a disabled OIDC user end the loop
							// after the message instead of reopening the dialog.
							if (loginResult.AuthResult != AuthenticationResult.NewOidcUserSuccessfullyCreated
								&& loginResult.AuthResult != AuthenticationResult.OidcUserIsDisabled) {
								showTryAgainDialog = true;
							}
						}
					}
				}

				// A valid key only comes from tryLoginAndSaveUserSession, so loginResult is set
				// here.
				if (sessionKey.IsValid())
					this.onNewSessionEstablished(serverKey, loginResult.ServerVersion);

				return sessionKey;
			}
		}

		private void onNewSessionEstablished(string serverUrl, RentaZoVersion serverVersion)
        {
            // The server version argument is not used; the only step is the broadcast
            // registration.
            this.registerForServerBroadcast(serverUrl);
        }

        private void registerForServerBroadcast(string serverUrl)
        {
            // Registration is skipped for servers the key provider reports as not supporting
            // duplex, and when no helper is registered in the container.
            if (!this.serverKeyProvider.ServerSupportsDuplex(serverUrl))
                return;

            var singleton = MSDependencyContainer.Instance.ServiceProvider.GetService<IBroadcastMessagesClientHelper>();
            if (singleton != null)
                singleton.RegisterOnServerForPush(serverUrl);
        }

        public void InvalidateClientSession(string urlOfServer)
		{
			var serverKey = this.serverKeyProvider.GetServerKey(urlOfServer);

			lock (this.syncRoot)
			{
				this.serverInfos.TryGetValue(serverKey, out ServerInfo sInfo);

				if (sInfo == null)
				{
					foreach (KeyValuePair<string, ServerInfo> serverInfo in this.serverInfos)
					{
						if (serverInfo.Key.StartsWith(urlOfServer))
						{
							sInfo = serverInfo.Value;
							break;
						}
					}
				}


				if (sInfo != null)
					this.invalidateClientSession(sInfo);
			}
		}


		public void InvalidateClientSessionBySessionId(Guid sessionId)
		{
			lock (this.syncRoot)
			{
				// Only entries with a valid key are compared, and only the first one whose session
				// GUID matches is invalidated.
				foreach (ServerInfo serverInfo in this.serverInfos.Values.Where(serverInfo => serverInfo.SessionKey.IsValid()
																		&& serverInfo.SessionKey.GetGuid() == sessionId))
				{
					this.invalidateClientSession(serverInfo);
					break;
				}
			}
		}

		/// <summary>
		/// Invalidates every session that was opened with Language Terminal credentials, so the next call signs in
		/// again with the user's current LT account. Written from its callers (no part holds it).
		/// </summary>
		public void InvalidateAllLTSessions()
		{
			lock (this.syncRoot)
			{
				// Any entry whose login mode includes the LT bit qualifies; the ToList snapshot is
				// taken before the loop starts.
				foreach (ServerInfo serverInfo in this.serverInfos.Values.Where(serverInfo => (serverInfo.LoginMode & LoginMode.LT) != 0).ToList())
					this.invalidateClientSession(serverInfo);
			}
		}

		public void LogoutAll()
		{
			// Entries stay in the dictionary and nothing is saved; each logged-in one is logged
			// out on its server and marked not logged in.
			lock (this.syncRoot)
			{
				foreach (ServerInfo serverInfo in this.serverInfos.Values)
					if (serverInfo.IsLoggedIn())
						this.logoutServer(serverInfo);
			}
		}

		public void ClearPermissionCacheOnActiveServers()
		{
			lock (this.syncRoot)
			{
				foreach (ServerInfo serverInfo in this.serverInfos.Values)
				{
					if (serverInfo.IsLoggedIn())
					{
						// Servers too old to clear the permission cache are logged out instead, so
						// the next call logs in again. For a logged-in entry the version check
						// reads the stored version.
						if (this.IsServerVersionMinimum(ServerMinVersions.ClearPermissionCache, serverInfo.Url))
							this.clearPermissionCache(serverInfo);
						else
							this.logoutServer(serverInfo);
					}
				}
			}
		}

		private void clearPermissionCache(ServerInfo serverInfo)
		{
			try
			{
                // A failure here is only logged; the session stays logged in.
                var authMan = this.remotingObjectFactory.GetAuthorizationManager(serverInfo.Url, RemotingGuiBehavior.Normal);
                using (var remCtx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Short))
				{
					authMan.ClearPermissionCacheForCurrentUser();
				}
			}
			catch (Exception ex)
			{
				Bridarix.Utils.Log.WriteWarning("Failed to clear permission cache from server " + serverInfo.Url, ex);
			}
		}

		private void invalidateClientSession(ServerInfo serverInfo)
		{
			// Local state only; the server is not told, and the entry remains stored.
			serverInfo.SetNotLogged();
        }
		private void logoutServer(ServerInfo serverInfo)
		{
			try
			{
                // Asks the server to end the session with a short timeout. Any exception is
                // swallowed, and the finally block still marks the entry not logged in.
                var authManager = this.remotingObjectFactory.GetAuthenticationProvider(serverInfo.Url, RemotingGuiBehavior.Normal);
                using (var remCtx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Short))
				{
					this.logOut(serverInfo.SessionKey, authManager, serverInfo.Url);
				}
			}
			catch (Exception)
			{
				return;
			}
			finally
			{
				this.invalidateClientSession(serverInfo);
			}
		}

		private void logoutServer(string urlOfServer, SessionKey sessionKey)
		{
			try
			{
                // Same server call for a bare URL and key; no local entry is touched.
                var authManager = this.remotingObjectFactory.GetAuthenticationProvider(urlOfServer, RemotingGuiBehavior.Normal);
                using (var remCtx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Short))
				{
					this.logOut(sessionKey, authManager, urlOfServer);
				}
			}
			catch (Exception)
			{
				return;
			}
		}

		private void logOut(SessionKey sessionKey, IAuthenticationProvider authManager, string url)
		{
			// Only the WCF path can log out; otherwise NotSupportedException is thrown.
			if (this.ServerSupportsWCF(url))
			{
				authManager.LogOut(sessionKey.GetGuid());
				return;
			}

			throw new NotSupportedException("Used only by pre 6.5 client/server communication.");
		}

		public static bool IsErrorUnresolvable(LoginResult loginResult)
		{
			// These five results cannot be fixed by typing other credentials, so
			// ValidateAndGetUserSession skips the login dialog after them.
			return loginResult.AuthResult == AuthenticationResult.ServerVersionNotSupported ||
				loginResult.AuthResult == AuthenticationResult.ClientVersionNotSupported ||
				loginResult.AuthResult == AuthenticationResult.SsoPrincipalNameInvalid ||
				loginResult.AuthResult == AuthenticationResult.LoginConnectionLimitReached ||
				loginResult.AuthResult == AuthenticationResult.PasswordExpired;
		}

		public void DisplayLoginError(string urlOfServer, AuthenticationResult authRes, SessionKey sessionKey, LoginExtraInfo loginExtraInfo)
		{
			// The localized reason is put into the detailed login-failed text together with the
			// server URL, then shown as a warning.
			var loginError = FormatLoginErrorMessage_Detailed(urlOfServer, getLocalizedLoginMessage(authRes, sessionKey, loginExtraInfo, urlOfServer));
			using (DisableThreadUIScope.TurnOff())
			{
				this.uiHandler.ShowMessageBoxInvokeMainForm(loginError, RentaZoResourceManager.Instance.GetString("Security.LoginFailedDetailed.Caption"), MessageBoxIconType.Warning);
			}
		}

		/// <summary>
		/// Returns true when it has shown a message for the exception, so the caller skips its
		/// generic logging and reporting. FormatException gets the plain login-failed text. Web and
		/// invalid-session errors get their own text plus a "Server: url" line.
		/// </summary>
		internal bool HandleException(Exception e, string urlOfServer)
		{
			string msgFormat = string.Empty;
			string fullMessage = string.Empty;
			bool showMsg = false;

			if (e is FormatException)
			{
				string caption = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Product.RentaZo");
				fullMessage = FormatLoginErrorMessage(urlOfServer);
				using (DisableThreadUIScope.TurnOff())
				{
					this.uiHandler.ShowMessageBoxInvokeMainForm(fullMessage, caption, MessageBoxIconType.Stop);
				}
				return true;
			}

			if (e is System.Net.WebException)
			{
				fullMessage = ExceptionHandlerHelper.GetLocalizedWebExceptionMessage((System.Net.WebException)e);
				showMsg = true;
			}
			else if (e is InvalidSessionException)
			{
				fullMessage = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.InvalidSession");
				showMsg = true;
			}

			if (showMsg)
			{
				msgFormat = RentaZoResourceManager.Instance.GetString("Common.Server");
				msgFormat += ": ";
				msgFormat += urlOfServer;
				using (DisableThreadUIScope.TurnOff())
				{
					this.uiHandler.ShowMessageBoxInvokeMainForm(fullMessage + Environment.NewLine + msgFormat, AppDefines.AppName, MessageBoxIconType.Warning);
				}
				return true;
			}
			return false;
		}
		#endregion

		public static string FormatLoginErrorMessage(string urlOfServer)
		{
			var messageFormat = RentaZoResourceManager.Instance.GetString("Security.LoginFailed");
			// The resource text takes the server URL as its {0} placeholder.
			return string.Format(messageFormat, urlOfServer);
		}

		public static string FormatLoginErrorMessage_Detailed(string urlOfServer, string extra)
		{
			// Placeholder {0} takes the reason text and {1} the server URL.
			return string.Format(RentaZoResourceManager.Instance.GetString("Security.LoginFailedDetailed.Text"), extra, urlOfServer);
		}

		/// <summary>
		/// The version results embed a version number: the server's minimum client version, or this
		/// class's minimum server version. The local-copy result embeds the local copy's username.
		/// Every other result maps to a resource key.
		/// </summary>
		private static string getLocalizedLoginMessage(AuthenticationResult authRes, SessionKey sessionKey, LoginExtraInfo loginExtraInfo, string serverUrl)
		{
			var key = string.Empty;
			if (authRes == AuthenticationResult.ClientVersionNotSupported)
			{
				return string.Format(RentaZoResourceManager.Instance.GetString("Security.AuthResUnsupportedClientVersion"), loginExtraInfo.MinClientVersionRequired.ToStringIncludeBuildIfNotZero());
			}

			if (authRes == AuthenticationResult.ServerVersionNotSupported)
			{
				return string.Format(RentaZoResourceManager.Instance.GetString("Security.AuthResUnsupportedServerVersion"), minServerVersionRequired.ToStringIncludeBuildIfNotZero());
			}

			if(authRes == AuthenticationResult.LocalCopyIsOpenedWithAnotherUserAccount)
			{
				// Need to be here because of access to LoginHelper. There is some invalid reference to Login.Client if defined in .resx
				var localCopyForcedUserData = LoginHelper.GetLocalCopyUserData(serverUrl);

				return string.Format(RentaZoResourceManager.Instance.GetString("Security.AuthResLocalCopyIsOpenedWithAnotherUSer"), localCopyForcedUserData.Username);
			}

			// Several results share one text: both invalid-username results, and all three SSO
			// results.
			switch (authRes)
			{
				case AuthenticationResult.InvalidUsernameOrPassword:
				case AuthenticationResult.InvalidUsername:
					key = "Security.AuthResInvalidUsernameOrPassword";
					break;
				case AuthenticationResult.LogonDisabled:
					key = "Security.AuthResLogonDisabled";
					break;
				case AuthenticationResult.InvalidParams:
					key = "Security.AuthResInvalidParams";
					break;
				case AuthenticationResult.Success:
					key = "Security.AuthResSuccess";
					break;
				case AuthenticationResult.LoginAccountLocked:
					key = "Security.AuthResAccountLocked";
					break;
				case AuthenticationResult.LoginConnectionLimitReached:
					key = "Security.AuthResConnectionLimitReached";
					break;
				case AuthenticationResult.SsoPrincipalNameInvalid:
				case AuthenticationResult.SsoNotAuthenticatedSuccessfully:
				case AuthenticationResult.SsoPrincipalNameNotEnabled:
					key = "Security.AuthResSsoIsNotEnabled";
					break;
				case AuthenticationResult.PasswordExpired:
					key = "Security.PasswordExpired";
					break;

				case AuthenticationResult.OidcAuthenticationFailed:
					key = "Security.OidcAuthFailed";
					break;
				case AuthenticationResult.OidcUserIsDisabled:
					key = "Security.OidcUserDisabled";
					break;
				case AuthenticationResult.NewOidcUserSuccessfullyCreated:
					key = "Security.NewOidcUserCreated";
					break;
				case AuthenticationResult.OidcUserIsPending:
					key = "Security.OidcUserPending";
					break;
				case AuthenticationResult.OidcUserIsRejected:
					key = "Security.OidcUserRejected";
					break;

				case AuthenticationResult.IcrUserCannotLoginFromDesktop:
					key = "Security.IcrUserCannotLoginFromDesktop";
					break;
			}
			return RentaZoResourceManager.Instance.GetString(key);
		}

		#region SingleCallValidations

		/// <summary>
		/// Any failure in validating the session is caught and reported as false, and so is a
		/// missing entry under the key. That covers NoGuiOnError failures and indexer lookups. True
		/// only when the entry has a principal and its sub-vendor type is SubVendorManager.
		/// </summary>
		public bool ValidateSubVendorManager(string serverUrl)
		{
			var serverKey = this.serverKeyProvider.GetServerKey(serverUrl);

			lock (this.syncRoot)
			{
				try
				{
					var sessionKey = this.ValidateAndGetUserSession(serverKey, RemotingGuiBehavior.NoGuiOnError);
					// The indexer needs the entry to be stored under the exact server key; an
					// entry stored only under a raw URL throws here and the method returns false.
					var si = this.serverInfos[serverKey];
					if (si.ServerPrincipal == null)
						return false;
					if (si.UserSubVendorType == SubVendorType.SubVendorManager)
						return true;
					return false;
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// The message flag picks both the GUI behavior of the session check and whether the role
		/// failures below show a box. Exceptions make the method return false.
		/// </summary>
		public bool ValidateRoleUI(string serverUrl, bool displayMessageBoxOnError, params Role[] roles)
		{
			var serverKey = this.serverKeyProvider.GetServerKey(serverUrl);

			lock (this.syncRoot)
			{
				try
				{
					var sessionKey = this.ValidateAndGetUserSession(serverKey, displayMessageBoxOnError ? RemotingGuiBehavior.Normal : RemotingGuiBehavior.NoGuiOnError);
					var si = this.serverInfos[serverKey];

					if (si.ServerPrincipal == null)
					{
						if (displayMessageBoxOnError)
						{
                            using (DisableThreadUIScope.TurnOff())
                            {
                                this.uiHandler.ShowMessageBoxInvokeMainForm("Your role could not be determined to perform security checks.", AppDefines.AppName);
                            }
						}
						return false;
					}

                    // Membership in any one of the given roles is enough to pass.
                    if (!RolePermissionValidator.IsInAnyRole(si.ServerPrincipal, roles))
					{
						if (displayMessageBoxOnError)
						{
                            using (DisableThreadUIScope.TurnOff())
                            {
                                this.uiHandler.ShowMessageBoxInvokeMainForm(RentaZoResourceManager.Instance.GetString("Security.NotEnoughRights"), AppDefines.AppName);
                            }
						}
						return false;
					}
					return true;
				}
				catch
				{
					return false;
				}
			}
		}
        #endregion

        public string GetUserName(string serverUrl)
		{
			ServerInfo si = this.GetServerInfo(serverUrl);
			// Null when no entry matches, unlike GetActiveLoginName, which returns an empty
			// string.
			if (si == null)
				return null;
			return si.Username;
		}

		public string GetPasswordHash(string serverUrl)
		{
			ServerInfo si = this.GetServerInfo(serverUrl);
			if (si == null)
				return null;
			return si.PasswordHash;
		}

		public bool ServerSupportsWCF(string urlOfServer)
		{
			// Both overloads ignore their argument and return the constructor setting.
			return this.useWcf;
		}

		public bool ServerSupportsWCF(ServerInfo serverInfo)
		{
			return this.useWcf;
		}

		public string GetActiveLoginName(string urlOfServer)
		{
			var serverSavedInfo = this.GetServerInfo(urlOfServer);

			if (serverSavedInfo == null)
				return string.Empty;
			return serverSavedInfo.Username;
		}

		public SessionKey GetActiveSessionKey(string urlOfServer)
		{
			return GetActiveSessionKey(urlOfServer, RemotingGuiBehavior.Normal, SessionLookupMode.Legacy);
		}

		/// <summary>
		/// A forced session from ForcedClientSessionManager is returned without any lookup.
		/// Otherwise the URL is turned into its server key and the full validate-or-login path
		/// runs, so this can show dialogs or throw.
		/// </summary>
		public SessionKey GetActiveSessionKey(string urlOfServer, RemotingGuiBehavior guiBehavior, SessionLookupMode sessionLookupMode = SessionLookupMode.Legacy)
		{
			// First, look in Singleton SessionKeys
			if (ForcedClientSessionManager.HasCurrent)
			{
				return ForcedClientSessionManager.Current;
			}

			// Second, get the local session key from the singleton 
			urlOfServer = this.serverKeyProvider.GetServerKey(urlOfServer);

			return this.ValidateAndGetUserSession(urlOfServer, guiBehavior, sessionLookupMode);
		}

		public bool HasValidActiveSession(string urlOfServer)
		{
			// Only checks the stored key; no login is attempted.
			urlOfServer = this.serverKeyProvider.GetServerKey(urlOfServer);
			var serverSavedInfo = this.GetServerInfo(urlOfServer);
			return serverSavedInfo != null && serverSavedInfo.SessionKey.IsValid();
		}

		public string[] GetServerAddressesForValidActiveSessions(RentaZoVersion minVersion = null)
		{
			var res = new List<string>();
			// Returns dictionary keys of entries with a valid session, filtered by server version
			// when minVersion is given.
			res.AddRange(this.serverInfos.Where(si => si.Value.SessionKey.IsValid() && (minVersion == null || si.Value.ServerVersion.IsVersionMinimum(minVersion))).Select(si => si.Key));
			return res.Distinct().ToArray();
		}

		public bool IsServerVersionMinimum(int major, int minor, int build, string serverUrl)
		{
			// Builds the version from its three parts and uses the overload below.
			return this.IsServerVersionMinimum(new RentaZoVersion(major, minor, build), serverUrl);
		}

		/// <summary>
		/// Note: false will be returned if there was a communication error, but the server's version
		/// could otherwise not be determined.
		/// </summary>
		public bool IsServerVersionMinimum(RentaZoVersion version, string serverUrl)
		{
			try
			{
				RentaZoVersion serverVersion = this.GetServerVersion(serverUrl);
				return serverVersion.IsVersionMinimum(version);
			}
			catch (Exception e)
			{
				if (ExceptionHandlerHelper.IsServerCommunicationError(e, true))
					return false;
				else
					throw;
			}
		}

		/// <summary>
		/// Unknown servers report 0.0.0. For a server that is not logged in, a throttled login
		/// without GUI is tried. If that yields no valid key, InvalidSessionException is thrown;
		/// otherwise the entry is read again. A missing version also reports 0.0.0.
		/// </summary>
		public RentaZoVersion GetServerVersion(string serverUrl)
		{
			ServerInfo si = this.GetServerInfo(serverUrl);

			if (si == null)
				return new RentaZoVersion(0, 0, 0);

			if (!si.IsLoggedIn())
			{
				if (!this.serverVersionRequestHelper.CheckCall_UpdateTimestampIfYes(serverUrl))
					return new RentaZoVersion(0, 0, 0);

				// NoGuiOnError makes a failed login throw from ValidateAndGetUserSession rather
				// than show a dialog.
				if (!this.GetActiveSessionKey(serverUrl, RemotingGuiBehavior.NoGuiOnError).IsValid())
					throw new InvalidSessionException(serverUrl);

				si = this.GetServerInfo(serverUrl);
			}

			if (si == null || si.ServerVersion == null)
				return new RentaZoVersion(0, 0, 0);

			return si.ServerVersion;
		}

		public bool IsSubvendorUser(string urlOfServer)
		{
			var si = this.GetServerInfo(urlOfServer);
			// No entry, or the NotSupported type, means not a sub-vendor user.
			return si != null && si.UserSubVendorType != SubVendorType.NotSupported;
		}

		public bool IsUserGroupPM(string urlOfServer)
		{
			// Message boxes are off, so a failed check just returns false.
			return this.ValidateRoleUI(urlOfServer, false, Role.ProjectmanagerGroup);

		}

		public bool IsUserGroupPMButNotAdminOrPM(string urlOfServer)
		{
			// Three separate role checks; each one validates the session again.
			return this.IsUserGroupPM(urlOfServer) && !this.ValidateRoleUI(urlOfServer, false, Role.Admin) && !this.ValidateRoleUI(urlOfServer, false, Role.Projectmanager);
		}

		public bool CanStartOnlyTemplateBasedProjects(string urlOfServer)
		{
			ServerInfo serverInfo = this.GetServerInfo(urlOfServer);
			// An unknown server is treated as restricted to template-based projects.
			return serverInfo == null || serverInfo.CanStartOnlyTemplateBasedProjects;
		}

		public bool IsResourceBatchDeleteEnabled(string serverUrl)
		{
			// Converted to the server key first; no entry gives false.
			serverUrl = this.serverKeyProvider.GetServerKey(serverUrl);
			ServerInfo serverInfo = this.GetServerInfo(serverUrl);
			if (serverInfo == null)
				return false;

			return serverInfo.IsResourceBatchDeleteEnabled;
		}

		private IPrincipal getServerPrincipal(string username, string[] roles)
		{
			// Principal built from the name and roles the server returned; the role checks read it
			// back through ServerPrincipal.
			return new GenericPrincipal(new GenericIdentity(username, "MQ"), roles);
		}
	}
}
