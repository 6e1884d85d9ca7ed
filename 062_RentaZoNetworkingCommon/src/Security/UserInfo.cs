using System;
using RentaZo.Security;
using RentaZo.Security.AuthContract;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>A user account of the server as the security manager lists, reads and updates it.
    /// Its fields carry the names that 167's protobuf registration gives them.</summary>
    [Serializable]
    public class UserInfo : UserGroupBaseInfo
    {
        private string userName;
        private string passwordHash;
        private string address;
        private string emailAddress;
        private string phoneNumber;
        private string mobilePhoneNumber;
        private string fullName;
        private SubVendorType subVendorType;
        private string winSID;
        private short flags;
        private UserStatus status;
        private bool locked;

        public UserInfo() { }

        /// <summary>A user as 238's SecurityDAL reads it: the columns in the order of its NewUser/UpdateUser parameters.</summary>
        public UserInfo(Sid sid, string userName, string passwordHash, bool disabled, string fullName, string address, string emailAddress, string mobilePhoneNumber, string phoneNumber)
        {
            Sid = sid; this.userName = userName; this.passwordHash = passwordHash; Disabled = disabled; this.fullName = fullName;
            this.address = address; this.emailAddress = emailAddress; this.mobilePhoneNumber = mobilePhoneNumber; this.phoneNumber = phoneNumber;
        }

        public string UserName { get => userName; set => userName = value; }
        public string PasswordHash { get => passwordHash; set => passwordHash = value; }
        public string FullName { get => fullName; set => fullName = value; }
        public string EmailAddress { get => emailAddress; set => emailAddress = value; }
        public string PhoneNumber { get => phoneNumber; set => phoneNumber = value; }
        public string MobilePhoneNumber { get => mobilePhoneNumber; set => mobilePhoneNumber = value; }
        public string Address { get => address; set => address = value; }
        public SubVendorType SubVendorType { get => subVendorType; set => subVendorType = value; }
        public short Flags { get => flags; set => flags = value; }
        public UserStatus Status { get => status; set => status = value; }
        public bool Locked { get => locked; set => locked = value; }
        public UserPackageWorkflowType PackageWorkflowType { get; set; }
        public bool IsServer2ServerConnectionUser => UserInfoExtensions.IsServer2ServerConnectionUser_FromFlags(flags);
        public override UserOrGroup UserOrGroup => UserOrGroup.User;

        /// <summary>False when the set would take the built-in admin user out of the Administrators group (237's User.SetUserGroups).</summary>
        public static bool ValidateGroupMemberships(Sid userSid, Sid[] groupSids)
        {
            return userSid != Sid.BuiltInSids.admin || Array.Exists(groupSids, g => g == Sid.BuiltInSids.Administrators);
        }

        /// <summary>A shallow copy: edits to the copy's own properties leave this user untouched.</summary>
        public UserInfo Clone() => (UserInfo)MemberwiseClone();
    }
}
