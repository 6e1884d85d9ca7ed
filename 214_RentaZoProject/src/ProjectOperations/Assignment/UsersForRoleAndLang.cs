/*
 * Holds assignment input for one target language and one role with an assignment mode, plus the
 * users to assign, each identified by a Guid and a name. The constructor validates before storing
 * anything, so every built object has a non-empty language, a known role code and a user list.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.ProjectOperations.Assignment
{
    public class UsersForRoleAndLang
    {
        public readonly string TargetLang;
        public readonly ushort Role;
        public readonly AutoAssignmentModes AssignmentMode;

        private readonly List<UserToAssign> users;
        public IEnumerable<UserToAssign> Users { get { return this.users; } }

        public UsersForRoleAndLang(string targetLang, ushort role, AutoAssignmentModes assignmentMode, IEnumerable<UserToAssign> users)
        {
            if (string.IsNullOrEmpty(targetLang)) { throw new ArgumentNullException("targetLang"); }
            // Only role codes 1000, 2000 and 3000 are accepted; for example, 1500 throws
            // ArgumentOutOfRangeException before the users argument is checked.
            switch (role)
            {
                case 1000:
                case 2000:
                case 3000:
                    if (users == null) { throw new ArgumentNullException("users"); }
                    this.TargetLang = targetLang;
                    this.Role = role;
                    this.AssignmentMode = assignmentMode;
                    // Copies the sequence into a new list, so later changes to the caller's
                    // collection do not affect this object.
                    this.users = new List<UserToAssign>(users);
                    break;
                default: throw new ArgumentOutOfRangeException("role");
            }
        }
    }

    public class UserToAssign
    {
        public readonly Guid UserGuid;
        public readonly string UserName;


        public UserToAssign(Guid userGuid, string userName)
        {
            this.UserGuid = userGuid;
            this.UserName = userName;
        }
    }
}
