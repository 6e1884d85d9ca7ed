using System;
using RentaZo.Security;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>A user account of the server as the security manager lists, reads and updates it.</summary>
    [Serializable]
    public class UserInfo : UserGroupBaseInfo
    {
        public string UserName { get; set; }
        public string FullName { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string MobilePhoneNumber { get; set; }
        public string Address { get; set; }
        public short Flags { get; set; }
        public UserPackageWorkflowType PackageWorkflowType { get; set; }
        public override UserOrGroup UserOrGroup => UserOrGroup.User;

        /// <summary>A shallow copy: edits to the copy's own properties leave this user untouched.</summary>
        public UserInfo Clone() => (UserInfo)MemberwiseClone();
    }
}
