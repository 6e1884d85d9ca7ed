/*
 * Flag values for a user's status, each a distinct power of two so statuses can be combined; for
 * example, Active and Pending together give 5.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The status of a user.
    /// </summary>
    [DataContract]
    [System.Flags]
    public enum UserStatusWebNext
    {
        [EnumMember]
        Active = 1,
        [EnumMember]
        Disabled = 2,
        [EnumMember]
        Pending = 4,
        [EnumMember]
        Deleted = 8,
        [EnumMember]
        Rejected = 16
    }
}
