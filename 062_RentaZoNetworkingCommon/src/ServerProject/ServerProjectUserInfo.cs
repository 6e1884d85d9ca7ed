using System;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>A user of a server project with the project roles granted to that user.</summary>
    [Serializable]
    public class ServerProjectUserInfo : InfoBase
    {
        private Sid userSid;
        private ServerProjectRoles projectRoles;
        private string userName, userFullName;
        private bool permForLicense, disabled;
        private ServerProjectUserAssignmentType assignmentType;
        private UserPackageWorkflowType packageWorkflowType;
        // Registered with the protobuf model under these names (167).
        private string[] userLanguagePairs, groupLanguagePairs;
        private RentaZo.Security.OriginType originType;
        private ushort autoAssignmentRole;
        private bool isServer2ServerConnectionUser;
        private string emailAddress;
        private RentaZo.Security.AuthContract.UserStatus status;

        public ServerProjectUserInfo() { }

        public ServerProjectUserInfo(Sid userSid, ServerProjectRoles projectRoles, bool permForLicense)
        {
            this.userSid = userSid; this.projectRoles = projectRoles; this.permForLicense = permForLicense;
        }

        public ServerProjectUserInfo(Sid userSid, string userName, string userFullName, bool disabled, int projectRoles)
        {
            this.userSid = userSid; this.userName = userName; this.userFullName = userFullName; this.disabled = disabled;
            this.projectRoles = (ServerProjectRoles)projectRoles;
        }

        /// <summary>A member as the server's data access reads it (238's ServerProjectDAL.ListServerProjectUsers): the roles as their flags.</summary>
        public ServerProjectUserInfo(Sid userSid, string userName, string userFullName, bool disabled, ServerProjectRoles projectRoles)
            : this(userSid, userName, userFullName, disabled, (int)projectRoles)
        {
        }

        /// <summary>A user added to the project (120's SPOVUsersCtrl): account, project roles and licence.</summary>
        public ServerProjectUserInfo(Sid userSid, string userName, string userFullName, bool disabled, ServerProjectRoles projectRoles, bool permForLicense)
        {
            this.userSid = userSid; this.userName = userName; this.userFullName = userFullName; this.disabled = disabled;
            this.projectRoles = projectRoles; this.permForLicense = permForLicense;
        }

        /// <summary>A user added to the project (120's ServerProjectUserProvider): account, project roles, licence and origin.</summary>
        public ServerProjectUserInfo(Sid userSid, string userName, string userFullName, RentaZo.Security.AuthContract.UserStatus status, ServerProjectRoles projectRoles,
            bool permForLicense, UserPackageWorkflowType packageWorkflowType, RentaZo.Security.OriginType originType)
        {
            this.userSid = userSid; this.userName = userName; this.userFullName = userFullName; this.status = status;
            this.disabled = status == RentaZo.Security.AuthContract.UserStatus.Disabled;
            this.projectRoles = projectRoles; this.permForLicense = permForLicense; this.packageWorkflowType = packageWorkflowType; this.originType = originType;
        }

        public Sid UserSid { get => userSid; set => userSid = value; }
        public string UserName { get => userName; set => userName = value; }
        public string FullName { get => userFullName; set => userFullName = value; }
        public bool Disabled { get => disabled; set => disabled = value; }
        public ServerProjectRoles ProjectRoles { get => projectRoles; set { projectRoles = value; setPropertyChanged(nameof(ProjectRoles)); } }
        /// <summary>The project roles as a number (160's ProjectUserManagementControl binds its role column to it).</summary>
        public int ProjectRoleId { get => (int)projectRoles; set => ProjectRoles = (ServerProjectRoles)value; }
        public bool PermForLicense { get => permForLicense; set { permForLicense = value; setPropertyChanged(nameof(PermForLicense)); } }
        public ServerProjectUserAssignmentType AssignmentType { get => assignmentType; set => assignmentType = value; }
        public UserPackageWorkflowType PackageWorkflowType { get => packageWorkflowType; set => packageWorkflowType = value; }
        public RentaZo.Security.OriginType OriginType { get => originType; set => originType = value; }
        public bool IsServer2ServerConnectionUser { get => isServer2ServerConnectionUser; set => isServer2ServerConnectionUser = value; }
        public ushort AutoAssignmentRole { get => autoAssignmentRole; set => autoAssignmentRole = value; }
        /// <summary>The user's own and its groups' language pairs as a ';'-separated SOURCE#TARGET list (null: none);
        /// written from their caller, 214's AutoAssignHelper.</summary>
        public string UserLanguagePairs => userLanguagePairs == null ? null : string.Join(";", userLanguagePairs);
        public string GroupLanguagePairs => groupLanguagePairs == null ? null : string.Join(";", groupLanguagePairs);
        /// <summary>The user's account is deleted on the server (its status says so).</summary>
        public bool Deleted => status == RentaZo.Security.AuthContract.UserStatus.Deleted;

        protected internal override bool keyEquals(InfoBase rhs) => rhs is ServerProjectUserInfo other && Equals(other.userSid, userSid);
    }
}
