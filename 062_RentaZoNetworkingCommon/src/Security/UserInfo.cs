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

        /// <summary>A shallow copy: edits to the copy's own properties leave this user untouched.</summary>
        public UserInfo Clone() => (UserInfo)MemberwiseClone();
    }
}
