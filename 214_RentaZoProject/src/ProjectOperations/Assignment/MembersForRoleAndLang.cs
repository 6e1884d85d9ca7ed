/*
 * Describes the pool of members available for one target language and numeric role code, together
 * with its assignment mode, and defines the record for a single member. The constructor rejects an
 * empty language, any role code other than the three known ones, and a null member sequence. It
 * copies the members into its own list, so later changes to the caller's sequence do not reach it.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.ProjectOperations.Assignment
{
    public class MembersForRoleAndLang
    {
        public readonly string TargetLang;
        public readonly ushort Role;
        public readonly AutoAssignmentModes AssignmentMode;
        private readonly List<MemberToAutoAssign> members;

        public MembersForRoleAndLang(string targetLang, ushort role, AutoAssignmentModes assignmentMode, IEnumerable<MemberToAutoAssign> members)
        {
            if (string.IsNullOrEmpty(targetLang))
                throw new ArgumentNullException(nameof(targetLang));

            // The role code is checked first, so an unknown role throws
            // ArgumentOutOfRangeException even when members is also null.
            switch (role)
            {
                case 1000:
                case 2000:
                case 3000:
                    if (members == null)
                        throw new ArgumentNullException("users");

                    this.TargetLang = targetLang;
                    this.Role = role;
                    this.AssignmentMode = assignmentMode;
                    // The members are copied into a new list instead of being kept as the caller's
                    // sequence.
                    this.members = new List<MemberToAutoAssign>(members);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(role));
            }
        }

        public IEnumerable<MemberToAutoAssign> Members => members;
    }

    /// <summary>
    /// The constructor does not validate anything, so MemberName may be null.
    /// </summary>
    public class MemberToAutoAssign
    {
        public readonly Guid MemberGuid;
        public readonly string MemberName;
        public readonly bool MemberIsSubvendorGroup;

        public MemberToAutoAssign(Guid memberGuid, string memberName, bool memberIsSubvendorGroup)
        {
            MemberGuid = memberGuid;
            MemberName = memberName;
            MemberIsSubvendorGroup = memberIsSubvendorGroup;
        }
    }
}
