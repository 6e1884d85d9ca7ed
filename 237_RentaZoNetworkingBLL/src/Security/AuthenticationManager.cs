using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Security;
using RentaZo.Networking.Common.Security;
using RentaZo.Common;
using RentaZo.Security.Server;
using RentaZo.Common.Interfaces;
using RentaZo.Networking.DAL;
using RentaZo.Activator.Common;
using Bridarix.Utils; // Log and CryptoHelper are Bridarix.Utils'
using RentaZo.Common.Activation; // the licence check is 202's RentaZo.Common.Activation.ActivationHandler (the older namespace RentaZo.Common.ActivationHandler is in no part)

namespace RentaZo.Networking.BLL.Security
{
	// 062's IAuthenticationProvider is another version of the server's sign-in contract (19 members of the current one are missing:
	// AuthTokenLogin, GetLoginTicket, the OIDC, SSPI and guest sign-ins ..., whose host is not in the first commit): this older
	// implementation keeps its own sign-in (Login with ClientLoginInfo or ClientLoginInfo2, LogOut, GetServerPrincipal) and does
	// not declare that interface.
	public class AuthenticationManager : MarshalByRefObject
	{
		public ISessionKey Login(ClientLoginInfo clientLoginInfo, out AuthenticationResult authRes, out Guid userSid)
		{
			RentaZoVersion minClientVersion = new RentaZoVersion("4.0");
			RentaZoVersion serverVersion = ActivationHandler.GetMainProductVersion();
			userSid = Guid.Empty;
			SessionKey invalidSessionKeyForLogin = SessionKey.GetInvalidSessionKeyWithServerVersion(serverVersion, minClientVersion);

			if (clientLoginInfo == null)
			{
				Log.WriteWarning("Login requested with null clientLoginInfo.", sourceForLog, "");
				authRes = AuthenticationResult.InvalidParams;
				return invalidSessionKeyForLogin;
			}

			string userName = clientLoginInfo.UserName;
			string passwordHash = clientLoginInfo.PasswordHash;

			if (userName == null)
			{
				Log.WriteWarning("Login requested with null user name.", sourceForLog, "");
				authRes = AuthenticationResult.InvalidParams;
				return invalidSessionKeyForLogin;
			}

			if (clientLoginInfo.ClientRentaZoVersion == null)
			{
				Log.WriteWarning("Login requested with null ClientRentaZoVersion.", sourceForLog, "");
				authRes = AuthenticationResult.InvalidParams;
				return invalidSessionKeyForLogin;
			}

			if (!clientLoginInfo.ClientRentaZoVersion.IsVersionMinimum(minClientVersion))
			{
				Log.WriteVerbose("Unsupported client requested login, which has been rejected.", sourceForLog, "");
				if (!clientLoginInfo.ClientRentaZoVersion.IsVersionMinimum(new RentaZoVersion("4.0")))
				{
					//User friendly message for 3.6 or lower.
					string friendlyMessage = string.Format(RentaZoResourceManager.Instance.GetString("Security.AuthResUnsupportedClientVersion"), minClientVersion.ToStringIncludeBuildIfNotZero());
					throw new UserException(friendlyMessage, ExceptionMessageSources.None, "Security.AuthResUnsupportedClientVersion", null);
				}

				authRes = AuthenticationResult.UnsupportedClientVersion;
				SessionKey res = invalidSessionKeyForLogin;
#if SESSIONKEY_CARRIES_LOGIN_EXTRA_INFO // 014's SessionKey carries no LoginExtraInfo (GetInvalidSessionKeyWithServerVersion took the versions)
				res.LoginExtraInfo.MinClientVersionRequired = minClientVersion;
#endif
				return res;
			}

			string[] roles; UserInfo userInfo;
			authRes = getSessionParams(userName, passwordHash, "rentaZo", out roles, out userInfo, !clientLoginInfo.ClientRentaZoVersion.IsVersionMinimum(new RentaZoVersion("4.5")), null);
			if (authRes != AuthenticationResult.Success)
				return invalidSessionKeyForLogin;

			// The older CreateSession(user name, sid, roles, application, version) is 014's TryCreateSession with its parameters (no connection limit).
			SessionKey key;
			SessionManager.Instance.TryCreateSession(new CreateSessionParams(new MQSessionUser(userName, roles, userInfo.Sid.GetGuid(), userInfo.SubVendorType, null), "rentaZo", clientLoginInfo.ClientRentaZoVersion, null, 0, false), out key);
#if SESSIONKEY_CARRIES_LOGIN_EXTRA_INFO // 014's SessionKey carries no LoginExtraInfo
			if (clientLoginInfo.ClientRentaZoVersion != null)
			{
				((SessionKey)key).LoginExtraInfo.ServerVersion = serverVersion;
			}
#endif
			userSid = userInfo.Sid.Guid;
			return key;
		}

		private AuthenticationResult getSessionParams(string username, string passwordHash, string clientAppName, out string[] roles, out UserInfo userInfo, bool addAdminToPM, Guid[] groupsAllowedLogIn)
		{
			userInfo = null;
			roles = null;
			KeyValuePair<Sid, string>[] userGroups;
			userInfo = SecurityManager.GetUser(username, out userGroups);

			if (userInfo == null)
			{
				Log.WriteInfo(String.Format("Login requested with an invalid user name: {0}, ({1})", username, clientAppName), sourceForLog, SessionManager.Instance.CurrentUserName);
				return AuthenticationResult.InvalidUsername;
			}

			if (userInfo.Disabled)
			{
				Log.WriteInfo(String.Format("Login requested for a user that is disabled: {0}, ({1})", username, clientAppName), sourceForLog, SessionManager.Instance.CurrentUserName);
				return AuthenticationResult.LogonDisabled;
			}

			if (!isPasswordValid(passwordHash, userInfo.PasswordHash))
			{
				Log.WriteInfo(String.Format("Login requested for a user with an invalid password (username: {0}), ({1})", username, clientAppName), sourceForLog, SessionManager.Instance.CurrentUserName);
				return AuthenticationResult.InvalidPassword;
			}

			Log.WriteInfo(String.Format("Login requested for a user, credentials are valid (username: {0}), ({1})", username, clientAppName), sourceForLog, SessionManager.Instance.CurrentUserName);

			if (groupsAllowedLogIn != null)
			{
				if (!userGroups.Select(ug => ug.Key.Guid).Intersect(groupsAllowedLogIn).Any())
				{
					Log.WriteInfo(String.Format("Login requested for a user who is not member any of the required groups (username: {0}), ({1})", username, clientAppName), sourceForLog, SessionManager.Instance.CurrentUserName);
					return AuthenticationResult.GroupMembershipUnsatisfied;
				}
			}

			roles = new string[userGroups.Length];
			int roleNr = 0;
			foreach (KeyValuePair<Sid, string> userGroup in userGroups)
			{
				if (userGroup.Key == Sid.BuiltInSids.Administrators)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.Admin);
				}
				else if (userGroup.Key == Sid.BuiltInSids.ProjectManagers)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.ProjectManager);
				}
				else if (userGroup.Key == Sid.BuiltInSids.Translators)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.Translator);
				}
				else if (userGroup.Key == Sid.BuiltInSids.Terminologists)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.Terminologist);
				}
				else if (userGroup.Key == Sid.BuiltInSids.MiroNexExternalUsers)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.MiroNexExternalUser);
				}
				else if (userGroup.Key == Sid.BuiltInSids.Publishers)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.Publisher);
				}
				else
				{
					roles[roleNr] = userGroup.Value;
				}
				roleNr++;
			}

			if (addAdminToPM)
			{
				string projectManager = RoleHelper.RoleToString(Role.ProjectManager);
				string admin = RoleHelper.RoleToString(Role.Admin);
				if (roles.Contains(admin) && !roles.Contains(projectManager))
				{
					string[] tempRoles = roles;
					roles = new string[roles.Length + 1];
					tempRoles.CopyTo(roles, 0);
					roles[roles.Length - 1] = projectManager;
				}
			}

			return AuthenticationResult.Success;
		}

		public AuthenticationResult Login(ClientLoginInfo2 clientLoginInfo, out SecurityUserInfo secUserInfo, out LoginExtraInfo loginExtraInfo)
		{
			secUserInfo = null;
			loginExtraInfo = null;
			SessionKey res = SessionKey.InvalidSessionKey;
#if SESSIONKEY_CARRIES_LOGIN_EXTRA_INFO // 014's SessionKey carries no LoginExtraInfo to clear
			res.SetExtraLoginInfoNull();
#endif

			RentaZoVersion serverVersion = ActivationHandler.GetMainProductVersion();
			if (clientLoginInfo == null || clientLoginInfo.ProductName == null)
			{
				Log.WriteWarning("Login requested with invalid parameters (clientLoginInfo or clientLoginInfo.ProductName)", sourceForLog, "");
				loginExtraInfo = new LoginExtraInfo(serverVersion, null);
				return AuthenticationResult.InvalidParams;
			}

			RentaZoVersion minClientVersion = getMinClientVersionForApp(clientLoginInfo.ProductName);
			if (minClientVersion == null)
			{
				Log.WriteWarning("Login requested with invalid parameters, unsupported product: " + clientLoginInfo.ProductName, sourceForLog, "");
				loginExtraInfo = new LoginExtraInfo(serverVersion, minClientVersion);
				return AuthenticationResult.UnsupportedProduct;
			}

			if (clientLoginInfo.ProductVersion == null || clientLoginInfo.UserName == null || clientLoginInfo.PasswordHash == null)
			{
				Log.WriteWarning("Login requested with invalid parameters (ProductVersion, UserName or PasswordHash)", sourceForLog, "");
				loginExtraInfo = new LoginExtraInfo(serverVersion, minClientVersion);
				return AuthenticationResult.InvalidParams;
			}

			Guid[] groupsAllowedLogIn = clientLoginInfo.ProductName == "qTerm"
				? new[]
				{
					Sid.BuiltInSids.Administrators.Guid,
					Sid.BuiltInSids.ProjectManagers.Guid,
					Sid.BuiltInSids.Terminologists.Guid,
					Sid.BuiltInSids.MiroNexExternalUsers.Guid
				}
				: null;
			string[] roles; UserInfo userInfo;
			AuthenticationResult authRes = getSessionParams(clientLoginInfo.UserName, clientLoginInfo.PasswordHash, clientLoginInfo.ProductName, out roles, out userInfo, false, groupsAllowedLogIn);
			if (authRes != AuthenticationResult.Success)
			{
				return authRes;
			}

			SessionKey key;
			SessionManager.Instance.TryCreateSession(new CreateSessionParams(new MQSessionUser(clientLoginInfo.UserName, roles, userInfo.Sid.GetGuid(), userInfo.SubVendorType, null), clientLoginInfo.ProductName, clientLoginInfo.ProductVersion, clientLoginInfo.UILangCode, 0, false), out key);
			// 014's SecurityUserInfo takes the user's name, full name, sub-vendor type and origin besides the key, sid and roles.
			secUserInfo = new SecurityUserInfo(key, userInfo.Sid.Guid, clientLoginInfo.UserName, userInfo.FullName, roles, userInfo.SubVendorType, userInfo.OriginType, userInfo.OriginDescription,
				new LightweightPmStatusDescriptor(false, false), new RentaZo.Security.AuthContract.UserDiscussionVisibility(true, true, true), false);
			return AuthenticationResult.Success;
		}

		public void LogOut(ISessionKey sessionKey)
		{
			Session session = Session.Current;
			Log.WriteInfo("A user is logging out.", sourceForLog, SessionManager.Instance.CurrentUserName);

			if (session != null)
			{
				session.DisposeAndClearAllSessionState();
			}

			SessionManager.Instance.LogoutSession((SessionKey)sessionKey, "LogOut");
		}

		#region IAuthenticationProvider Members

		public System.Security.Principal.IPrincipal GetServerPrincipal(ISessionKey sessionKey)
		{
			SessionManager.Instance.SetSessionContext(sessionKey, true);

			Log.WriteVerbose(
				"Sending server principal to user.",
				sourceForLog, SessionManager.Instance.CurrentUserName);

			System.Security.Principal.IPrincipal principal = SessionManager.Instance.GetServerPrincipal((SessionKey)sessionKey);
			return principal;
		}

		#endregion

		public override object InitializeLifetimeService()
		{
			return null;
		}

		private RentaZoVersion getMinClientVersionForApp(string productName)
		{
			switch (productName)
			{
				case "qTerm":
					return new RentaZoVersion(0, 0, 0);
				case "rentaZo":
					return new RentaZoVersion(4, 0, 0);
				default:
					return null;
			}
		}

		private bool isPasswordValid(string pw1, string pw2)
		{
			if (pw1 == null)
				pw1 = "";
			if (pw2 == null)
				pw2 = "";

			return String.Equals(CryptoHelper.HashPassword(pw1), CryptoHelper.HashPassword(pw2));
		}

		private const string sourceForLog = "AuthenticationManager";
	}
}
