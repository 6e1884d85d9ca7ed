/*
 * Immutable record of a member who can be assigned, flagged when it is a subvendor group; the
 * constructor stores values without checking them, so a null name is accepted.
 */
using System;

namespace RentaZo.Project.ProjectOperations.Assignment
{
    public class MemberToAssign
    {
        public readonly Guid MemberGuid;
        public readonly string MemberName;
        public readonly bool MemberIsSubvendorGroup;

        public MemberToAssign(Guid memberGuid, string memberName, bool memberIsSubvendorGroup)
        {
            this.MemberGuid = memberGuid;
            this.MemberName = memberName;
            this.MemberIsSubvendorGroup = memberIsSubvendorGroup;
        }       
    }
}
