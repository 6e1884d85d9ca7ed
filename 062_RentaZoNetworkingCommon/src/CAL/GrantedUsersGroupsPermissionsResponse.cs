using System;

namespace RentaZo.Networking.Common.CAL
{
    /// <summary>What ListGrantedUserGroupPermissions returns: the CAL permissions granted to users and groups.</summary>
    [Serializable]
    public class GrantedUsersGroupsPermissionsResponse
    {
        public System.Collections.Generic.List<UserGroupPermission> Permissions;
    }
}
