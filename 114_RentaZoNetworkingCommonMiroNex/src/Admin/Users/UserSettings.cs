/*
 * Combines a user's package workflow type with a UserPrivileges object, both publicly settable.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class UserSettings
    {
        [DataMember]
        public UserPackageWorkflowType PackageWorkflowType { get; set; }

        [DataMember]
        public UserPrivileges Privileges { get; set; }
        
        /// <summary>
        /// The privileges reference is kept without a null check; replacing it later goes through
        /// the public setter.
        /// </summary>
        public UserSettings(UserPackageWorkflowType packageWorkflowType, UserPrivileges privileges)
        {
            this.PackageWorkflowType = packageWorkflowType;
            this.Privileges = privileges;
        }
    }
}
