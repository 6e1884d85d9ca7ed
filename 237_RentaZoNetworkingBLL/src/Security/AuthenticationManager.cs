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
using RentaZo.Common.ActivationHandler;

namespace RentaZo.Networking.BLL.Security
{
	public class AuthenticationManager : MarshalByRefObject, IAuthenticationProvider
	{
		public ISessionKey Login(ClientLoginInfo clientLoginInfo, out AuthenticationResult authRes, out Guid userSid)
		{
			RentaZoVersion minClientVersion = new RentaZoVersion("4.0");
			RentaZoVersion serverVersion = RentaZo.Common.ActivationHandler.Activator.GetMainProductVersion(false);
			userSid = Guid.Empty;
			SessionKey invalidSessionKeyForLogin = SessionKey.GetInvalidSessionKeyWithServerVersion(serverVersion, minClientVersion);

			if (clientLoginInfo == null)
			{
				Log.WriteWarning("Login requested with null clientLoginInfo.", sourceForLog, "");
				authRes = AuthenticationResult.GeneralError;
				return invalidSessionKeyForLogin;
			}

			string userName = clientLoginInfo.UserName;
			string passwordHash = clientLoginInfo.PasswordHash;

			if (userName == null)
			{
				Log.WriteWarning("Login requested with null user name.", sourceForLog, "");
				authRes = AuthenticationResult.GeneralError;
				return invalidSessionKeyForLogin;
			}

			if (clientLoginInfo.ClientRentaZoVersion == null)
			{
				Log.WriteWarning("Login requested with null ClientRentaZoVersion.", sourceForLog, "");
				authRes = AuthenticationResult.GeneralError;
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
				res.LoginExtraInfo.MinClientVersionRequired = minClientVersion;
				return res;
			}

			string[] roles; UserInfo userInfo;
			authRes = getSessionParams(userName, passwordHash, "rentaZo", out roles, out userInfo, !clientLoginInfo.ClientRentaZoVersion.IsVersionMinimum(new RentaZoVersion("4.5")), null);
			if (authRes != AuthenticationResult.LoggedIn)
				return invalidSessionKeyForLogin;

			ISessionKey key = SessionManager.Instance.CreateSession(userName, userInfo.Sid.GetGuid(), roles, "rentaZo", clientLoginInfo.ClientRentaZoVersion);
			if (clientLoginInfo.ClientRentaZoVersion != null)
			{
				((SessionKey)key).LoginExtraInfo.ServerVersion = serverVersion;
			}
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
				return AuthenticationResult.UserNotFound;
			}

			if (userInfo.Disabled)
			{
				Log.WriteInfo(String.Format("Login requested for a user that is disabled: {0}, ({1})", username, clientAppName), sourceForLog, SessionManager.Instance.CurrentUserName);
				return AuthenticationResult.UserDisabled;
			}

			if (!isPasswordValid(passwordHash, userInfo.PasswordHash))
			{
				Log.WriteInfo(String.Format("Login requested for a user with an invalid password (username: {0}), ({1})", username, clientAppName), sourceForLog, SessionManager.Instance.CurrentUserName);
				return AuthenticationResult.WrongPassword;
			}

			Log.WriteInfo(String.Format("Login requested for a user, credentials are valid (username: {0}), ({1})", username, clientAppName), sourceForLog, SessionManager.Instance.CurrentUserName);

			if (groupsAllowedLogIn != null)
			{
				if (!userGroups.Select(ug => ug.Key.Guid).Intersect(groupsAllowedLogIn).Any())
				{
					Log.WriteInfo(String.Format("Login requested for a user who is not member any of the required groups (username: {0}), ({1})", username, clientAppName), sourceForLog, SessionManager.Instance.CurrentUserName);
					return AuthenticationResult.UserNotAuthorized;
				}
			}

			roles = new string[userGroups.Length];
			int roleNr = 0;
			foreach (KeyValuePair<Sid, string> userGroup in userGroups)
			{
				if (userGroup.Key == Sid.BuiltInSids.Administrators)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.RentaZoAdmin);
				}
				else if (userGroup.Key == Sid.BuiltInSids.ProjectManagers)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.RentaZoProjectManager);
				}
				else if (userGroup.Key == Sid.BuiltInSids.Translators)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.RentaZoTranslator);
				}
				else if (userGroup.Key == Sid.BuiltInSids.Terminologists)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.RentaZoTerminologist);
				}
				else if (userGroup.Key == Sid.BuiltInSids.QTermExternalUsers)
				{
					roles[roleNr] = RoleHelper.RoleToString(Role.RentaZoExternalTerminologist);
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
				string projectManager = RoleHelper.RoleToString(Role.RentaZoProjectManager);
				string admin = RoleHelper.RoleToString(Role.RentaZoAdmin);
				if (roles.Contains(admin) && !roles.Contains(projectManager))
				{
					string[] tempRoles = roles;
					roles = new string[roles.Length + 1];
					tempRoles.CopyTo(roles, 0);
					roles[roles.Length - 1] = projectManager;
				}
			}

			return AuthenticationResult.LoggedIn;
		}

		public AuthenticationResult Login(ClientLoginInfo2 clientLoginInfo, out SecurityUserInfo secUserInfo, out LoginExtraInfo loginExtraInfo)
		{
			secUserInfo = null;
			loginExtraInfo = null;
			SessionKey res = SessionKey.InvalidSessionKey;
			res.SetExtraLoginInfoNull();

			RentaZoVersion serverVersion = RentaZo.Common.ActivationHandler.Activator.GetMainProductVersion(false);
			if (clientLoginInfo == null || clientLoginInfo.ProductName == null)
			{
				Log.WriteWarning("Login requested with invalid parameters (clientLoginInfo or clientLoginInfo.ProductName)", sourceForLog, "");
				loginExtraInfo = new LoginExtraInfo(serverVersion, null);
				return AuthenticationResult.GeneralError;
			}

			RentaZoVersion minClientVersion = getMinClientVersionForApp(clientLoginInfo.ProductName);
			if (minClientVersion == null)
			{
				Log.WriteWarning("Login requested with invalid parameters, unsupported product: " + clientLoginInfo.ProductName, sourceForLog, "");
				loginExtraInfo = new LoginExtraInfo(serverVersion, minClientVersion);
				return AuthenticationResult.ApplicationFrameworkVersionTooOld;
			}

			if (clientLoginInfo.ProductVersion == null || clientLoginInfo.UserName == null || clientLoginInfo.PasswordHash == null)
			{
				Log.WriteWarning("Login requested with invalid parameters (ProductVersion, UserName or PasswordHash)", sourceForLog, "");
				loginExtraInfo = new LoginExtraInfo(serverVersion, minClientVersion);
				return AuthenticationResult.GeneralError;
			}

			Guid[] groupsAllowedLogIn = clientLoginInfo.ProductName == "qTerm"
				? new[]
				{
					Sid.BuiltInSids.Administrators.Guid,
					Sid.BuiltInSids.ProjectManagers.Guid,
					Sid.BuiltInSids.Terminologists.Guid,
					Sid.BuiltInSids.QTermExternalUsers.Guid
				}
				: null;
			string[] roles; UserInfo userInfo;
			AuthenticationResult authRes = getSessionParams(clientLoginInfo.UserName, clientLoginInfo.PasswordHash, clientLoginInfo.ProductName, out roles, out userInfo, false, groupsAllowedLogIn);
			if (authRes != AuthenticationResult.LoggedIn)
			{
				return authRes;
			}

			SessionKey key = SessionManager.Instance.CreateSession(clientLoginInfo.UserName, userInfo.Sid.GetGuid(), roles, clientLoginInfo.ProductName, clientLoginInfo.ProductVersion);
			secUserInfo = new SecurityUserInfo(key, userInfo.Sid.Guid, roles);
			return AuthenticationResult.LoggedIn;
		}

		public void LogOut(ISessionKey sessionKey)
		{
			Session session = Session.Current;
			Log.WriteInfo("A user is logging out.", sourceForLog, SessionManager.Instance.CurrentUserName);

			if (session != null)
			{
				session.DisposeAndClearAllSessionState();
			}

			SessionManager.Instance.RemoveSession((SessionKey)sessionKey);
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
