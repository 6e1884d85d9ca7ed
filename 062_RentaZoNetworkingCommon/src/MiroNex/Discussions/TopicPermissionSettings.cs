/*
 * Pairs a topic's permission type with its explicit permission entries; the constructor keeps the
 * array reference without copying, and TopicPermissionsClientData wraps this with a list of users
 * and groups.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TopicPermissionSettings
    {
        [DataMember]
        public readonly TopicPermissionType PermissionType;

        [DataMember]
        public readonly TopicPermissionDetails[] ExplicitPermissions;

        public TopicPermissionSettings(TopicPermissionType permissionType, TopicPermissionDetails[] explicitPermissions)
        {
            PermissionType = permissionType;
            ExplicitPermissions = explicitPermissions;
        }
    }
}
