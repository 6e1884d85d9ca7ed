/*
 * Holds one document's identity, word counts and current assignment for each role. The constructor
 * rejects an empty name or target language and rekeys the given assignments from numeric role
 * codes to role types through AutoAssignRoleTypeExtensions.From.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.UserAssignment;

namespace RentaZo.Project.ProjectOperations.Assignment
{
    // Doc is by target language and consists of roles, and each role consists of users.
    public class DocToAutoAssign
    {
        public readonly Guid DocumentGuid;
        public readonly string DocumentName;
        public readonly string TargetLang;
        public readonly int WordCount;
        public readonly int WeightedWordCount;
        public readonly IReadOnlyDictionary<AutoAssignRoleType, RoleAssignment> CurrentAssignments;

        /// <summary>
        /// A role counts as assigned when it has a user name or at least one user id. The indexer
        /// throws KeyNotFoundException for a role that was missing from the constructor input.
        /// </summary>
        public bool HasCurrentlyAssigned(AutoAssignRoleType role) =>
            CurrentAssignments[role].UserName != null || CurrentAssignments[role].UserIds.Length != 0;

        public DocToAutoAssign(Guid documentGuid, string documentName, string targetLang, int wordCount, int weightedWordCount, IReadOnlyDictionary<ushort, RoleAssignment> currentAssignments)
        {
            if (string.IsNullOrEmpty(documentName))
                throw new ArgumentNullException(nameof(documentName));
            if (string.IsNullOrEmpty(targetLang))
                throw new ArgumentNullException(nameof(targetLang));

            this.DocumentGuid = documentGuid;
            this.DocumentName = documentName;
            this.TargetLang = targetLang;
            this.WordCount = wordCount;
            this.WeightedWordCount = weightedWordCount;
            // The source keys are distinct and From maps distinct codes to distinct role types, so
            // ToDictionary never sees a duplicate key. A code other than 1000, 2000 or 3000 throws
            // ArgumentOutOfRangeException.
            this.CurrentAssignments = currentAssignments.ToDictionary(a => AutoAssignRoleTypeExtensions.From(a.Key), a => a.Value);
        }
    }
}
