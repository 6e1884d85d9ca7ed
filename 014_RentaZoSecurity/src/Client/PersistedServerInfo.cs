/*
 * Defines serializable records of known servers as written to the credentials file, plus a sorted,
 * case-insensitive dictionary of them keyed by server URL. Entries are built from a ServerInfo or
 * by cloning, and both an entry and the dictionary can produce independent copies.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.Security.Client.Login;

namespace RentaZo.Security.Client
{
	/// <summary>
	/// Class containing simple information about a server (such as server user credential url)
	/// It's used when storing ServerInfos in a file
	/// </summary>
	[Serializable]
	public class PersistedServerInfo : ICloneable<PersistedServerInfo>, ICloneable
	{
		#region Public Functions

		/// <summary>
		/// IsSso is true only for LoginMode.SessionKey. CredentialUrl and IsELMLogin are not taken
		/// from ServerInfo, so they stay null and false.
		/// </summary>
		public PersistedServerInfo(ServerInfo serverInfo)
		{
			Url = serverInfo.Url;
			Username = serverInfo.Username;
			UserOriginDescription = serverInfo.UserOriginDescription;
			UserSid = serverInfo.UserSid;
			IsSso = serverInfo.LoginMode == LoginMode.SessionKey;
			UserOriginType = serverInfo.UserOriginType;
			Password = serverInfo.Password;
			UserOriginTypeBeforeOidcMigration = serverInfo.UserOriginTypeBeforeOidcMigration;
		}

		public PersistedServerInfo()
		{
		}

		#endregion

		#region Public Members

		public string Url;
		public string CredentialUrl;
		public bool IsELMLogin;
		public bool IsSso;

		public OriginType UserOriginType;

		/// <remarks>needs to be nullable to successfully deserialize old pwd files</remarks>
		[OptionalField]
		public OriginType? UserOriginTypeBeforeOidcMigration;

		public string Username;
		/// <summary>
		/// OptionalField lets files written without this field load, leaving it null.
		/// </summary>
		[OptionalField]
		public string UserOriginDescription;
		public Guid UserSid;
		internal Password Password = new Password();

		#endregion

		/// <summary>
		/// Copies every field, and Password goes through its own Clone instead of being assigned
		/// directly.
		/// </summary>
		public PersistedServerInfo Clone()
		{
			return new PersistedServerInfo
			{
				Url = Url,
				CredentialUrl = CredentialUrl,
				IsELMLogin = IsELMLogin,
				IsSso = IsSso,
				UserOriginType = UserOriginType,
				Username = Username,
				UserOriginDescription = UserOriginDescription,
				UserSid = UserSid,
				Password = Password.Clone(),
				UserOriginTypeBeforeOidcMigration = UserOriginTypeBeforeOidcMigration
			};
		}

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion
	}

	/// <summary>
	/// Simple dictionary containing PersistedServerInfos
	/// </summary>
	[Serializable]
	public class PersistedServerInfoDictionary : SortedList<string /*serverUrl*/, PersistedServerInfo>
	{
		/// <summary>
		/// OrdinalIgnoreCase means URLs that differ only in case are the same key.
		/// </summary>
		public PersistedServerInfoDictionary()
			: base(StringComparer.OrdinalIgnoreCase)
		{ }

		public PersistedServerInfoDictionary(IDictionary<string, PersistedServerInfo> dictionary)
			: base(StringComparer.OrdinalIgnoreCase)
		{
			foreach (var kvp in dictionary)
			{
				if (!ContainsKey(kvp.Key))
					Add(kvp.Key, kvp.Value.Clone());
			}
		}

		public PersistedServerInfoDictionary(IDictionary<string, ServerInfo> dictionary)
			: base(StringComparer.OrdinalIgnoreCase)
		{
			foreach (var kvp in dictionary)
			{
				if (!ContainsKey(kvp.Key))
					Add(kvp.Key, new PersistedServerInfo(kvp.Value));
			}
		}

		public PersistedServerInfoDictionary Clone()
		{
			return new PersistedServerInfoDictionary(this);
		}
	}
}
