using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.UserAssignment.Persistable;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A document role assigned to one user.
    /// </summary>
    [Serializable]
    public class SingleUserRoleAssignmentDetailsInfo : DocumentAssignmentInfo
    {
        private UserHeaderInfo user;

        public UserHeaderInfo User
        {
            get { return user; }
            set { user = value; }
        }

        public override Guid? AssignedUserGuid => user?.UserGuid;

        public override bool AssignmentEquals(DocumentAssignmentInfo o)
        {
            if (!base.AssignmentEquals(o)) return false;

            return o is SingleUserRoleAssignmentDetailsInfo other && other.AssignedUserGuid == AssignedUserGuid;
        }

        public override ArchDocumentAssignmentInfo ConvertToPersistable()
        {
            return new ArchSingleUserRoleAssignmentDetailsInfo(this);
        }

        public override DocAssignment ConvertToDocAssignment()
        {
            return new SingleUserAssignment(this);
        }

        /// <summary>
        /// Removing the assigned user leaves the role unassigned; removing others changes nothing.
        /// </summary>
        protected override DocAssignment getAssignmentChangeForRemovingUsers(HashSet<Guid> usersToRemove)
        {
            return user != null && usersToRemove.Contains(user.UserGuid) ? new NoUserAssignment(RoleId) : null;
        }

        public override DocAssignment GetAssignmentChangeForModifyingUsers(Dictionary<Guid, Guid?> usersToModify)
        {
            return distinguishRemoveFromModify<SingleUserAssignment>(usersToModify, (usersToReplace, assignmentChange) =>
            {
                if (user == null || !usersToReplace.TryGetValue(user.UserGuid, out var newUser)) return assignmentChange;

                return new SingleUserAssignment(this) { AssignedUser = newUser };
            });
        }
    }
}
