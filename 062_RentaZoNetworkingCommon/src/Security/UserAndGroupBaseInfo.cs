using System;
using RentaZo.Security;
using RentaZo.Security.AuthContract;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>
    /// A user or a group of the server in brief, as the security manager lists them together.
    /// The constructor that takes a UserStatus makes a user; the one that takes a disabled flag, a group.
    /// </summary>
    [Serializable]
    public class UserAndGroupBaseInfo : IAccountInfo
    {
        private Sid sid;
        private string name;
        private string description;
        private UserOrGroup userOrGroup;
        private bool disabled;
        private string languagePairs;
        private string inheritedLanguagePairs;
        private OriginType originType;
        private string originDescription;
        private UserPackageWorkflowType? packageWorkflowType;
        private bool isServer2ServerConnectionUser;
        private string userEmailAddress;
        private UserStatus status = UserStatus.Active;

        public UserAndGroupBaseInfo() { }

        public UserAndGroupBaseInfo(Sid sid, string name, string description, UserOrGroup userOrGroup, bool disabled)
        {
            this.sid = sid; this.name = name; this.description = description; this.userOrGroup = userOrGroup;
            this.disabled = disabled;
            status = disabled ? UserStatus.Disabled : UserStatus.Active;
        }

        public UserAndGroupBaseInfo(Sid sid, string name, string description, bool disabled, string languagePairs,
            string inheritedLanguagePairs, OriginType originType, string originDescription)
            : this(sid, name, description, UserOrGroup.Group, disabled)
        {
            this.languagePairs = languagePairs; this.inheritedLanguagePairs = inheritedLanguagePairs;
            this.originType = originType; this.originDescription = originDescription;
        }

        public UserAndGroupBaseInfo(Sid sid, string name, string description, UserStatus status, string languagePairs,
            string inheritedLanguagePairs, OriginType originType, string originDescription,
            UserPackageWorkflowType? packageWorkflowType = null, bool isServer2ServerConnectionUser = false)
            : this(sid, name, description, UserOrGroup.User, status != UserStatus.Active)
        {
            this.status = status;
            this.languagePairs = languagePairs; this.inheritedLanguagePairs = inheritedLanguagePairs;
            this.originType = originType; this.originDescription = originDescription;
            this.packageWorkflowType = packageWorkflowType; this.isServer2ServerConnectionUser = isServer2ServerConnectionUser;
        }

        public Sid Sid => sid;
        public string Name => name;
        public string Description => description;
        public UserOrGroup UserOrGroup => userOrGroup;
        public bool Disabled => disabled;
        public bool Deactivated => status == UserStatus.Deleted;
        public UserStatus Status => status;
        public string LanguagePairs => languagePairs;
        public string InheritedLanguagePairs => inheritedLanguagePairs;
        public OriginType OriginType => originType;
        public string OriginDescription => originDescription;
        public UserPackageWorkflowType? PackageWorkflowType => packageWorkflowType;
        public bool IsServer2ServerConnectionUser => isServer2ServerConnectionUser;
    }
}
