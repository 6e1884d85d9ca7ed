/*
 * Topic access levels; Admin at 1000 sits far above Update at 2, so ordering by value puts it
 * last.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public enum DiscussionTopicPermission
    {
        [EnumMember]
        NoAccess = 0,

        [EnumMember]
        Guest = 1,

        [EnumMember]
        Update = 2,

        [EnumMember]
        Admin = 1000
    }
}
