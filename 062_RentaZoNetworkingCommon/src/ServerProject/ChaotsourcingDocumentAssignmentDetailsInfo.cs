using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.UserAssignment.Persistable;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A document role shared by several users working on it together (chaotsourcing).
    /// </summary>
    [Serializable]
    public class ChaotsourcingDocumentAssignmentDetailsInfo : DocumentAssignmentInfo
    {
        private Guid[] userGuids;
        public UserHeaderInfo[] Users;

        public Guid[] UserGuids
        {
            get { return userGuids; }
            set { userGuids = value; }
        }

        /// <summary>Several users hold the role: reports the multiple-user guid.</summary>
        public override Guid? AssignedUserGuid => ServerProjectTranslationDocInfo2.MultipleUserGuid;

        /// <summary>User lists are compared as sets.</summary>
        public override bool AssignmentEquals(DocumentAssignmentInfo o)
        {
            if (!base.AssignmentEquals(o)) return false;

            return o is ChaotsourcingDocumentAssignmentDetailsInfo other && new HashSet<Guid>(userGuids).SetEquals(other.userGuids);
        }

        public override ArchDocumentAssignmentInfo ConvertToPersistable()
        {
            return new ArchChaotsourcingDocumentAssignmentDetailsInfo(this);
        }

        public override DocAssignment ConvertToDocAssignment()
        {
            return new ChaotsourcingAssignment(this);
        }

        /// <summary>
        /// Returns null when no user of the role is removed; with nobody left the role falls back to no assignment.
        /// </summary>
        protected override DocAssignment getAssignmentChangeForRemovingUsers(HashSet<Guid> usersToRemove)
        {
            if (!userGuids.Any(usersToRemove.Contains)) return null;

            var remaining = userGuids.Where(u => !usersToRemove.Contains(u)).ToArray();
            if (remaining.Length == 0) return new NoUserAssignment(RoleId);

            return new ChaotsourcingAssignment(this) { AssignedUsers = remaining };
        }

        public override DocAssignment GetAssignmentChangeForModifyingUsers(Dictionary<Guid, Guid?> usersToModify)
        {
            return distinguishRemoveFromModify<ChaotsourcingAssignment>(usersToModify, (usersToReplace, assignmentChange) =>
            {
                if (!userGuids.Any(usersToReplace.ContainsKey)) return assignmentChange;

                var users = assignmentChange != null ? assignmentChange.AssignedUsers : userGuids;
                return new ChaotsourcingAssignment(this)
                {
                    AssignedUsers = users.Select(u => usersToReplace.TryGetValue(u, out var n) ? n : u).Distinct().ToArray()
                };
            });
        }
    }
}
