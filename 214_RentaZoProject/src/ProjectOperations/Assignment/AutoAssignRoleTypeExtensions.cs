/*
 * Maps the three role types to the numeric role codes 1000, 2000 and 3000 and back; the two
 * methods are inverses of each other. Any other value, in either direction, throws
 * ArgumentOutOfRangeException. The other assignment types store Role as one of these ushort codes.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.ProjectOperations.Assignment
{
    public static class AutoAssignRoleTypeExtensions
    {
        public static ushort To(this AutoAssignRoleType role)
        {
            return role switch
            {
                AutoAssignRoleType.Translator => 1000,
                AutoAssignRoleType.Reviewer1 => 2000,
                AutoAssignRoleType.Reviewer2 => 3000,
                _ => throw new ArgumentOutOfRangeException(nameof(role), role, null),
            };
        }

        /// <summary>
        /// From is an ordinary static method rather than an extension, and DocToAutoAssign uses it
        /// to rekey assignments.
        /// </summary>
        public static AutoAssignRoleType From(ushort role)
        {
            return role switch
            {
                1000 => AutoAssignRoleType.Translator,
                2000 => AutoAssignRoleType.Reviewer1,
                3000 => AutoAssignRoleType.Reviewer2,
                _ => throw new ArgumentOutOfRangeException(nameof(role), role, null),
            };
        }
    }
}
