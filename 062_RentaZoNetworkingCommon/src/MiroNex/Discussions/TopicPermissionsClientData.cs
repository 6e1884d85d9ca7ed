/*
 * Sends a topic's permission settings together with the UserAndGroupInfo list of users and groups;
 * both are stored by reference as passed, without checks.
 */
using RentaZo.Networking.Common.MiroNex.Users;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TopicPermissionsClientData
    {
        [DataMember]
        public readonly TopicPermissionSettings PermissionSettings;

        [DataMember]
        public readonly UserAndGroupInfo[] UsersAndGroups;

        public TopicPermissionsClientData(TopicPermissionSettings permissionSettings, UserAndGroupInfo[] usersAndGroups)
        {
            PermissionSettings = permissionSettings;
            UsersAndGroups = usersAndGroups;
        }
    }
}
