using System;

using RentaZo.Security.AuthContract;

namespace RentaZo.Security
{
	/// <summary>
	/// This object contains the encrypted session key and all bits of informations associated with this session key.
	/// </summary>
	[Serializable]
	public class SecurityUserInfo
	{
		/// <summary>
		/// Every field is set only by the constructor and no property has a setter.
		/// </summary>
		private SessionKey sessionKey;
		private Guid userSid;
		private string[] roles;
		private string userName;
		private string userFullName;
		private SubVendorType userSubVendorType;
		/// <summary>
		/// OptionalField lets data serialized before these fields existed still deserialize. A
		/// missing field keeps its default value.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		private OriginType originType; // SSO, User+Pwd, Oidc,...
		[System.Runtime.Serialization.OptionalField]
		private string originDescription;
		[System.Runtime.Serialization.OptionalField]
		private LightweightPmStatusDescriptor lightweightPmStatus;
		[System.Runtime.Serialization.OptionalField]
		private UserDiscussionVisibility userDiscussionVisibility;

        /// <summary>
        /// Since 6.9; if true, clients may batch delete resources server-side
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool canBatchDeleteResources;
        
        /// <summary>
        /// Cannot rely on OriginType being 'Oidc', since we had rentaZo Server versions, and clients liked them (in terms of versions).
        /// I.e. none of the conventions design by OriginType can be relied on.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private OriginType? originTypeBeforeOidcMigration;

        public SessionKey SessionKey
		{
			get { return sessionKey; }
		}

		public Guid UserSid
		{
			get { return userSid; }
		}

		/// <summary>
		/// Returns the stored array itself, so changes made by a caller show up in this object.
		/// </summary>
		public string[] Roles
		{
			get { return roles; }
		}

		public string UserName
		{
			get { return userName; }
		}

		public string UserFullName
		{
			get { return userFullName; }
		}

		public SubVendorType UserSubVendorType
		{
			get { return userSubVendorType; }
		}

		public OriginType OriginType
		{
			get { return originType; }
		}

		public string OriginDescription
		{
			get { return originDescription; }
		}

		public LightweightPmStatusDescriptor LightweightPmStatus
		{
			get { return lightweightPmStatus; }
		}

		public UserDiscussionVisibility UserDiscussionVisibility
		{
			get { return userDiscussionVisibility; }
		}

		public bool CanBatchDeleteResources
		{
			get { return canBatchDeleteResources; }
		}

		/// <summary>
		/// Null when the constructor got no value or when older serialized data lacks the field.
		/// </summary>
		public OriginType? OriginTypeBeforeOidcMigration
		{
			get { return originTypeBeforeOidcMigration; }
		}

		/// <summary>
		/// Runs before the stream's field data is read. The all-visible default therefore survives
		/// only when the stream has no userDiscussionVisibility, and a stored value overwrites it.
		/// </summary>
		[System.Runtime.Serialization.OnDeserializing]
		private void SetOptionalDefaults(System.Runtime.Serialization.StreamingContext sc)
		{
			//It is not set before release 6.8.0 so might be NULL in old saved objects. In this case all should
			//be visible to those roles.
			userDiscussionVisibility = new AuthContract.UserDiscussionVisibility(
				true, true, true
				);
		}

        /// <summary>
        /// originTypeBeforeOidcMigration is optional and defaults to null. The other arguments are
        /// stored as given, without checks.
        /// </summary>
        public SecurityUserInfo(SessionKey sessionKey, Guid userSid, string username, string userFullName,
            string[] roles, SubVendorType userSubVendorType, OriginType originType, string originDescription,
            LightweightPmStatusDescriptor lightweightPmStatus,
            UserDiscussionVisibility userDiscussionVisibility,
            bool canBatchDeleteResources,
            OriginType? originTypeBeforeOidcMigration = null
        )
		{
			this.sessionKey = sessionKey;
			this.userSid = userSid;
			this.roles = roles;
			userName = username;
			this.userFullName = userFullName;
			this.userSubVendorType = userSubVendorType;
			this.originType = originType;
			this.originDescription = originDescription;
			this.lightweightPmStatus = lightweightPmStatus;
			this.userDiscussionVisibility = userDiscussionVisibility;
            this.canBatchDeleteResources = canBatchDeleteResources;
            this.originTypeBeforeOidcMigration = originTypeBeforeOidcMigration;
        }
	}
	
}
