using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using Bridarix.Utils;
using Bridarix.Utils.Security;
using RentaZo.Activator.Common;
using RentaZo.Common.WCFCommunication;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;

namespace RentaZo.Security
{
	/// <summary>
	/// Data on the server obtained upon login and refreshed by communication with the server.
	/// </summary>
	public class ServerInfo
	{
		/// <summary>For session renewing purposes</summary>
		public string Url;
		public string Username;
		
		/// <remarks>
		/// The reason we need UserSid here is that LDAP users have different sids in each LDAP instance, and are
		/// called differently in each domain and on each server.
		/// On project servers this can't happen because of the name collision prohibition.
		/// </remarks>
		public Guid UserSid;

		public string UserOriginDescription;
		public IPrincipal ServerPrincipal;

		/// <summary>Current session key.</summary>
		public SessionKey SessionKey;

		/// <summary>
		/// Server version before of minor versions.
		/// (minor version can be different because service interface is the same as major version)
		/// </summary>
		public RentaZoVersion ServerVersion;

		/// <summary>
		/// Indicates if the server launched from the new
		/// SaaS/cloud pipeline.
		/// </summary>
		public bool IsCloudServer;

		/// <summary>
		/// The subvendor type of the user on the server.
		/// </summary>
		public SubVendorType UserSubVendorType;

		/// <summary>
		/// The origin type of the user on the server.
		/// </summary>
		public OriginType UserOriginType;

		/// <summary>
		/// What are the user rights' restriction due to being PM-lite?
		/// </summary>
		public bool IsUserLightweightPm;

		/// <summary>
		/// [MQ-5317]
		/// This is a legacy functionality: if the user is a Lightweight PM on cloud and their type is User, they can only start TB projects, as working locally is not an option.
		/// </summary>
		public bool CanStartOnlyTemplateBasedProjects;

		/// <summary>Next renewal is always collected from the server on logins so it is not persisted. Renewal time here.</summary>
		internal DateTime SessionRenewalTime;

		internal Password Password = new Password();

		/// <summary>
		/// Indicates the login mode we have to use for the renwal, if any persisted info exists.
		/// </summary>
		public LoginMode LoginMode;

		/// <summary>
		/// If the server has a RSA key pair, this property is set to
		/// the public part of the key pair at login, otherwise this is null. 
		/// </summary>
		public RSAParameters? ServerPublicKey;

		public bool TelemetryCollectionEnabled;

		public bool IsResourceBatchDeleteEnabled;

		/// <summary>
		/// [MQ-23156] Temporarily store the old origin type just for showing on the UI.
		/// It is needed because if the user links their Google/MS-type account to the server account, they
		/// get a different origin type on last login, while the client still uses the session of the old account until they log out and log in again.
		/// The UI must show the old origin type in the tooltip and when the user tries to change their user type.
		/// </summary>
		public OriginType? UserOriginTypeBeforeOidcMigration { get; }

		public ServerInfo(string urlOfServer, string username, string userOrigin, string passwordClearText,
			SessionKey sessionKey, Guid userSid, RentaZoVersion serverVersion)
		{
			Url = urlOfServer;
			Username = username;
			Password.ClearText = passwordClearText;
			SessionKey = sessionKey;
			UserSid = userSid;
			ServerVersion = serverVersion;
			UserOriginDescription = userOrigin;
		}

		/// <summary>A login kept by its password hash (120's user information page).</summary>
		public ServerInfo(string urlOfServer, string username, string passwordHash, SessionKey sessionKey, Guid userSid, RentaZoVersion serverVersion)
		{
			Url = urlOfServer;
			Username = username;
			Password.Hash = passwordHash;
			SessionKey = sessionKey;
			UserSid = userSid;
			ServerVersion = serverVersion;
		}

		public ServerInfo(string urlOfServer, LoginResult loginResult, string password, SessionKey sessionKey, IPrincipal serverPrincipal) :
			this(urlOfServer, loginResult.UserInfo.UserName, loginResult.UserInfo.OriginDescription, password, sessionKey,
				loginResult.UserInfo.UserSid, loginResult.ServerVersion)
		{
			IsCloudServer = loginResult.IsCloudServer;
			UserSubVendorType = loginResult.UserInfo.UserSubVendorType;
			IsUserLightweightPm = loginResult.UserInfo.LightweightPmStatus != null && loginResult.UserInfo.LightweightPmStatus.IsLightweightPm;
			CanStartOnlyTemplateBasedProjects = loginResult.UserInfo.LightweightPmStatus != null && loginResult.UserInfo.LightweightPmStatus.CanStartOnlyTemplateProjects;
			UserOriginType = loginResult.UserInfo.OriginType;
			LoginMode = getLoginMode(UserOriginType, LoginHelper.IsSSO(loginResult.LoginMode));
			SessionRenewalTime = DateTime.Now;
			ServerPrincipal = serverPrincipal;
			ServerPublicKey = loginResult.ServerPublicKey;
			IsResourceBatchDeleteEnabled = loginResult.UserInfo.CanBatchDeleteResources;
			UserOriginTypeBeforeOidcMigration = loginResult.UserInfo.OriginTypeBeforeOidcMigration;
		}

		public ServerInfo(PersistedServerInfo persistedData)
		{
			Url = persistedData.Url;
			Username = persistedData.Username;
			Password = persistedData.Password.Clone();
			UserSid = persistedData.UserSid;
			UserOriginType = persistedData.UserOriginType;
			LoginMode = getLoginMode(UserOriginType, persistedData.IsSso);
			UserOriginDescription = persistedData.UserOriginDescription;
			UserOriginTypeBeforeOidcMigration = persistedData.UserOriginTypeBeforeOidcMigration;

			SessionRenewalTime = (DateTime.Now - TimeSpan.FromDays(363));
			SessionKey = SessionKey.InvalidSessionKey;
		}

		private ServerInfo()
		{
		}

		private ServerInfo(OriginType? userOriginTypeBeforeOidcMigration)
		{
			UserOriginTypeBeforeOidcMigration = userOriginTypeBeforeOidcMigration;
		}

		private LoginMode getLoginMode(OriginType userOriginType, bool isSso)
		{
			switch (userOriginType)
			{
				case OriginType.Cloud:
					return LoginMode.ManagedLogin;
				case OriginType.Ldap:
				case OriginType.Project:
					if (!isSso)
					{
						return LoginMode.Normal;
					}

					return LoginMode.ExternalIdP;
				case OriginType.OidcIdp:
					return LoginMode.ManagedOidc;
				case OriginType.LightweightPm:
					throw new ArgumentException("Desktop users cannot have sessions.", "originType");
				default:
					throw new ArgumentOutOfRangeException("originType");
			}
		}

		public bool IsLoggedIn()
		{
			return SessionKey.IsValid();
		}

		internal void SetNotLogged()
		{
			SessionKey.Invalidate();
		}

		/// <summary>
		/// Update ServerInfo users after a renewal with a LoginResult
		/// </summary>
		/// <param name="loginResult">The result what the server returned.</param>
		/// <param name="serverPrincipal">Our principal on the server</param>
		/// <returns>sid changed retroactively</returns>
		internal bool UpdateAfterRenewal(LoginResult loginResult, IPrincipal serverPrincipal)
		{
			SessionKey = loginResult.SessionKey;
			Username = loginResult.UserInfo.UserName;
			UserOriginDescription = loginResult.UserInfo.OriginDescription;
			SessionRenewalTime = DateTime.Now;
			ServerVersion = loginResult.ServerVersion;
			UserSubVendorType = loginResult.UserInfo.UserSubVendorType;
			IsUserLightweightPm = loginResult.UserInfo.LightweightPmStatus != null && loginResult.UserInfo.LightweightPmStatus.IsLightweightPm;
			CanStartOnlyTemplateBasedProjects = loginResult.UserInfo.LightweightPmStatus != null && loginResult.UserInfo.LightweightPmStatus.CanStartOnlyTemplateProjects;
			UserOriginType = loginResult.UserInfo.OriginType;
			ServerPrincipal = serverPrincipal;
			IsCloudServer = loginResult.IsCloudServer;
			ServerPublicKey = loginResult.ServerPublicKey;
			IsResourceBatchDeleteEnabled = loginResult.UserInfo.CanBatchDeleteResources;
			if (UserSid == Guid.Empty || UserSid != loginResult.UserInfo.UserSid)
			{
				UserSid = loginResult.UserInfo.UserSid;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns a copy of the ServerInfo.
		/// </summary>
		public static ServerInfo CloneSimple(ServerInfo serverInfo)
		{
			return serverInfo.CloneSimple();
		}

		/// <summary>
		/// Returns a new object of this kind, with clones of props.
		/// Not all props are copied.
		/// We give object copies, because we don't want to change the stored server infos unintentionally.
		/// </summary>
		/// <returns>a ServerInfo object with clone property values</returns>
		internal ServerInfo CloneSimple()
		{
			ServerInfo serverInfo = new ServerInfo(UserOriginTypeBeforeOidcMigration);

			serverInfo.Url = Url;
			serverInfo.Username = Username;
			serverInfo.UserOriginDescription = UserOriginDescription;
			serverInfo.UserSid = UserSid;
			serverInfo.ServerVersion = ServerVersion;
			serverInfo.SessionKey = SessionKey;
			serverInfo.LoginMode = LoginMode;
			serverInfo.UserOriginType = UserOriginType;
			serverInfo.UserSubVendorType = UserSubVendorType;
			serverInfo.IsCloudServer = IsCloudServer;
			serverInfo.CanStartOnlyTemplateBasedProjects = CanStartOnlyTemplateBasedProjects;
			serverInfo.IsUserLightweightPm = this.IsUserLightweightPm;
			serverInfo.Password = Password.Clone();
			serverInfo.ServerPrincipal = ServerPrincipal;
			serverInfo.ServerPublicKey = cloneServerPublicKey(ServerPublicKey);
			serverInfo.TelemetryCollectionEnabled = TelemetryCollectionEnabled;
			serverInfo.IsResourceBatchDeleteEnabled = IsResourceBatchDeleteEnabled;
			return serverInfo;
		}

		private RSAParameters? cloneServerPublicKey(RSAParameters? serverPublicKey)
		{
			if (!serverPublicKey.HasValue)
			{
				return null;
			}

			var copy = serverPublicKey.Value;
			return new RSAParameters()
			{
				D = copy.D == null ? null : new List<byte>(copy.D).ToArray(),
				DP = copy.DP == null ? null : new List<byte>(copy.DP).ToArray(),
				DQ = copy.DQ == null ? null : new List<byte>(copy.DQ).ToArray(),
				Exponent = copy.Exponent == null ? null : new List<byte>(copy.Exponent).ToArray(),
				InverseQ = copy.InverseQ == null ? null : new List<byte>(copy.InverseQ).ToArray(),
				Modulus = copy.Modulus == null ? null : new List<byte>(copy.Modulus).ToArray(),
				P = copy.P == null ? null : new List<byte>(copy.P).ToArray(),
				Q = copy.Q == null ? null : new List<byte>(copy.Q).ToArray(),
			};
		}

		public string PasswordClearText
		{
			get
			{
				return Password.ClearText;
			}
		}

		public string PasswordHash
		{
			get
			{
				return Password.Hash;
			}
		}

		public string PasswordOrPasswordHash
		{
			get
			{
				return Password.ClearTextOrHash;
			}
		}

		public bool IsPasswordHashed
		{
			get
			{
				return Password.IsHashed;
			}
		}

		static readonly TimeSpan defaultRenewalTimeSpan = new TimeSpan(19, 00, 00);
		static readonly TimeSpan cloudRenewalTimeSpan = new TimeSpan(00, 08, 00);
	}

	/// <summary>
	/// A collection of ServerInfo objects.
	/// </summary>
	public class ServerInfos : ConcurrentDictionary<string, ServerInfo>
	{
		public ServerInfos() : base(StringComparer.OrdinalIgnoreCase)
		{ }

		public ServerInfos(IDictionary<string, PersistedServerInfo> dictionary) : base(StringComparer.OrdinalIgnoreCase)
		{
			foreach (var kvp in dictionary)
			{
				var newServerInfo = new ServerInfo(kvp.Value);
				if (!ContainsKey(kvp.Key))
				{
					AddOrUpdate(kvp.Key, newServerInfo, (x, z) => newServerInfo);
				}
			}
		}

		public bool Remove(string key)
		{
			ServerInfo output;
			bool success = TryRemove(key, out output);

			return success;
		}

		public ServerInfo AddOrOverwrite(string key, ServerInfo value)
		{
			return AddOrUpdate(key, value, (a, b) => value);
		}
	}
}
