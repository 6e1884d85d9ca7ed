/*
 * Two values, User at 0 and Group at 1, naming which kind of entity an id refers to.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public enum UserOrGroup
    {
        /// <summary>
        /// User
        /// </summary>
        [EnumMember]
        User = 0,

        /// <summary>
        /// Group
        /// </summary>
        [EnumMember]
        Group = 1
    }
}
