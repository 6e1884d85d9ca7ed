/*
 * Extends UserPropertyEditInfo with the single UserInfo being edited.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class EditedUser : UserPropertyEditInfo
    {
        [DataMember]
        public UserInfo User;
    }
}
