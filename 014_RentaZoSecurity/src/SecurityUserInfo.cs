/*
 * Serializable snapshot of an authenticated user: session key, SID, name, roles, subvendor type,
 * origin, merge type, lightweight PM status, discussion visibility and a batch-delete flag, all
 * set by one constructor and exposed read-only. Fields marked OptionalField let streams written
 * without them still deserialize, leaving them at default values. Discussion visibility is the
 * exception: an OnDeserializing hook presets it so that a missing value gets all three flags true.
 */
using System;
using RentaZo.Security.AuthContract;
using SessionKey = RentaZo.Security.SessionKey;


namespace RentaZo.Security.Legacy
{
    /// <summary>
    /// Immutable pair of flags: whether the user is a lightweight PM and whether only template
    /// projects may be started.
    /// </summary>
    [Serializable]
    public class LightweightPmStatusDescriptor
    {
        private readonly bool isLightweightPm;
        private readonly bool canStartOnlyTemplateProjects;

        public LightweightPmStatusDescriptor(bool isLightweightPm, bool canStartOnlyTemplateProjects)
        {
            this.isLightweightPm = isLightweightPm;
            this.canStartOnlyTemplateProjects = canStartOnlyTemplateProjects;
        }

        public bool IsLightweightPm => this.isLightweightPm;

        public bool CanStartOnlyTemplateProjects => this.canStartOnlyTemplateProjects;
    }

    [Serializable]
    public class SecurityUserInfo
    {
        private readonly SessionKey sessionKey;
        private readonly Guid userSid;

        /// <summary>
        /// Roles returns this same array, not a copy, so callers can change its elements.
        /// </summary>
        private readonly string[] roles;
        private readonly string userName;
        private readonly string userFullName;
        private readonly SubVendorType userSubVendorType;

        /// <summary>
        /// A stream without this field leaves the enum at its zero value.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private readonly OriginType originType;
        [System.Runtime.Serialization.OptionalField]
        private readonly string originDescription;

        [System.Runtime.Serialization.OptionalField]
        private readonly LightweightPmStatusDescriptor lightweightPmStatus;

        /// <summary>
        /// Not readonly because SetOptionalDefaults assigns it outside the constructor.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private UserDiscussionVisibility userDiscussionVisibility;

        [System.Runtime.Serialization.OptionalField]
        private readonly UserMergeType mergeType;

        /// <summary>
        /// Deserializes as false when the stream lacks it.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private readonly bool canBatchDeleteResources;

        public SessionKey SessionKey => this.sessionKey;

        public Guid UserSid => this.userSid;

        public string[] Roles => this.roles;

        public string UserName => this.userName;

        public string UserFullName => this.userFullName;

        public SubVendorType UserSubVendorType => this.userSubVendorType;

        public OriginType OriginType => this.originType;

        public UserMergeType MergeType => this.mergeType;

        public string OriginDescription => this.originDescription;

        public LightweightPmStatusDescriptor LightweightPmStatus => this.lightweightPmStatus;

        public UserDiscussionVisibility UserDiscussionVisibility => this.userDiscussionVisibility;

        public bool CanBatchDeleteResources => this.canBatchDeleteResources;

        /// <summary>
        /// Runs before field values are read from the stream, so a stored value overrides this
        /// default and only streams lacking the field keep all three flags true.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        private void SetOptionalDefaults(System.Runtime.Serialization.StreamingContext sc)
        {
            this.userDiscussionVisibility = new UserDiscussionVisibility(true, true, true);
        }

        /// <summary>
        /// Stores every value as given without null checks; the inline notes on username and roles
        /// are not enforced here.
        /// </summary>
        public SecurityUserInfo(
            SessionKey sessionKey,
            Guid userSid,
            string username, // should not be null
            string userFullName, // Can be null
            string[] roles, // should not be null
            SubVendorType userSubVendorType,
            OriginType originType,
            string originDescription,
            UserMergeType mergeType,
            LightweightPmStatusDescriptor lightweightPmStatus,
            AuthContract.UserDiscussionVisibility userDiscussionVisibility,
            bool canBatchDeleteResources
            )
        {
            this.sessionKey = sessionKey;
            this.userSid = userSid;
            this.roles = roles;
            this.userName = username;
            this.userFullName = userFullName;
            this.userSubVendorType = userSubVendorType;
            this.originType = originType;
            this.originDescription = originDescription;
            this.mergeType = mergeType;
            this.lightweightPmStatus = lightweightPmStatus;
            this.userDiscussionVisibility = userDiscussionVisibility;
            this.canBatchDeleteResources = canBatchDeleteResources;
        }
    }
}
