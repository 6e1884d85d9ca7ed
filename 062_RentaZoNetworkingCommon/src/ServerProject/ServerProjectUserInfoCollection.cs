using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Data;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class ServerProjectUserInfoCollection : SortableBindingList<ServerProjectUserInfo>
    {
        public ServerProjectUserInfoCollection() { }

        // Written from the server's data access (238's ServerProjectDAL.ApplyServerProjectUserChanges), which stores the
        // collection's changes: the members taken off since it was read (never the ones added meanwhile), the added and the changed ones.
        // Optional in the serialised form (a collection serialised without it loads with none) and made at the first removal:
        // a deserialised collection runs no field initialiser.
        [System.Runtime.Serialization.OptionalField]
        private List<ServerProjectUserInfo> deleteList;

        /// <summary>The members taken off the project since the list was read (a member added and taken off again is not listed).</summary>
        public IEnumerable<ServerProjectUserInfo> DeleteList => deleteList ?? Enumerable.Empty<ServerProjectUserInfo>();

        /// <summary>The members added to the project (InfoState New).</summary>
        public IEnumerable<ServerProjectUserInfo> NewList => this.Where(u => u.InfoState == InfoState.New).ToList();

        /// <summary>The members whose roles or settings changed (InfoState Updated).</summary>
        public IEnumerable<ServerProjectUserInfo> UpdateList => this.Where(u => u.InfoState == InfoState.Updated).ToList();

        protected override void RemoveItem(int index)
        {
            ServerProjectUserInfo user = this[index];
            if (user != null && user.InfoState != InfoState.New)
                (deleteList ?? (deleteList = new List<ServerProjectUserInfo>())).Add(user);
            base.RemoveItem(index);
        }

        public ServerProjectUserInfoCollection(IEnumerable<ServerProjectUserInfo> users)
        {
            foreach (var user in users)
                Add(user);
        }

        /// <summary>Whether the user is a member of the project.</summary>
        // The older server's change tracking (237's ServerProjectModificationJob): whether members were added, changed or taken off
        // since the collection was read, and the reset after a fresh read.
        public bool IsChanged => DeleteList.Any() || this.Any(u => u.InfoState != InfoState.Unchanged);

        public void ResetChanges()
        {
            foreach (ServerProjectUserInfo user in this)
                user.ResetChanged();
            deleteList = null;
        }

        public bool Contains(Sid userSid) => this.Any(u => Equals(u.UserSid, userSid));

        /// <summary>Takes the user off the project (no change when the user is not a member).</summary>
        public void RemoveUser(Guid userGuid)
        {
            ServerProjectUserInfo user = this.FirstOrDefault(u => u.UserSid != null && u.UserSid.Guid == userGuid);
            if (user != null)
                Remove(user);
        }

        /// <summary>The members as a project template lists its users (the dialogs that pick users and roles work on those).</summary>
        public IEnumerable<TemplateUserInfo> ConvertProjectUsersToTemplateUsers()
        {
            return this.Select(u => new TemplateUserInfo
            {
                UserGuid = u.UserSid.Guid,
                UserName = u.UserName,
                FullName = u.FullName,
                IsProjectManager = (u.ProjectRoles & ServerProjectRoles.ProjectManager) != 0,
                IsTerminologist = (u.ProjectRoles & ServerProjectRoles.Terminologist) != 0,
                PermissionForLicense = u.PermForLicense,
                PackageWorkflowType = (byte)u.PackageWorkflowType,
                UserOriginType = (byte)u.OriginType
            }).ToList();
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
