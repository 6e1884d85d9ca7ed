using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Data;
using RentaZo.Networking.Common.ServerProject.ModifyProject;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class ServerProjectUserInfoCollection : SortableBindingList<ServerProjectUserInfo>
    {
        public ServerProjectUserInfoCollection() { }

        public ServerProjectUserInfoCollection(IEnumerable<ServerProjectUserInfo> users)
        {
            foreach (var user in users)
                Add(user);
        }

        /// <summary>The users as a project modification request sends them (120's ServerProjectModificationJob).</summary>
        public ServerProjectUserUpdateInfo[] GetAsUpdateInfoArray()
        {
            return this.Select(u => new ServerProjectUserUpdateInfo
            {
                UserGuid = u.UserSid.Guid,
                ProjectRoles = u.ProjectRoles,
                PermForLicense = u.PermForLicense,
                AssignmentType = u.AssignmentType,
                AutoAssignmentRole = u.AutoAssignmentRole
            }).ToArray();
        }
    }
}
