/*
 * Gathers the inputs for an auto-assignment run. Per-role flags and deadlines are keyed by role
 * type, and the run also takes a time zone, a word-count choice, and the documents and member
 * pools appended through the Add overloads. Each dictionary starts with an entry for every one of
 * the three roles, so a lookup by role finds a key unless a caller replaces the dictionary.
 */
using RentaZo.Networking.Common.ServerProject;
using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.ServerProject.UserAssignment;

namespace RentaZo.Project.ProjectOperations.Assignment
{
    public class AutoAssignmentParams
    {
        /// <summary>
        /// By default no role's existing assignment is changed.
        /// </summary>
        public Dictionary<AutoAssignRoleType, bool> ChangeAlreadyAssigned { get; set; } = new()
        {
            { AutoAssignRoleType.Translator, false },
            { AutoAssignRoleType.Reviewer1, false },
            { AutoAssignRoleType.Reviewer2, false },
        };

        /// <summary>
        /// By default every role takes part in the assignment.
        /// </summary>
        public Dictionary<AutoAssignRoleType, bool> AssignRole { get; set; } = new()
        {
            { AutoAssignRoleType.Translator, true },
            { AutoAssignRoleType.Reviewer1, true },
            { AutoAssignRoleType.Reviewer2, true },
        };

        /// <summary>
        /// Every role starts without a deadline rule.
        /// </summary>
        public Dictionary<AutoAssignRoleType, AutoAssignDeadline> Deadlines { get; set; } = new()
        {
            { AutoAssignRoleType.Translator, null },
            { AutoAssignRoleType.Reviewer1, null },
            { AutoAssignRoleType.Reviewer2, null },
        };

        public Dictionary<AutoAssignRoleType, DateTime?> BiddingDeadlines { get; set; } = new()
        {
            { AutoAssignRoleType.Translator, null },
            { AutoAssignRoleType.Reviewer1, null },
            { AutoAssignRoleType.Reviewer2, null },
        };

        /// <summary>
        /// The default is the time zone of the machine running the code.
        /// </summary>
        public TimeZoneInfo TimeZoneInfo { get; set; } = TimeZoneInfo.Local;

        public bool UseWeightedWordCount { get; set; }
        public bool AllowSameUserInMultipleRoles { get; set; }

        /// <summary>
        /// This property has no default and stays null until a caller sets it.
        /// </summary>
        public DocumentRoleId[] PackageAssignmentsInProgress { get; set; }

        private readonly List<DocToAutoAssign> documents = new List<DocToAutoAssign>();
        private readonly List<MembersForRoleAndLang> membersForRoleAndLang = new List<MembersForRoleAndLang>();

        /// <summary>
        /// Null documents are rejected, and duplicates are appended without any check.
        /// </summary>
        public void Add(DocToAutoAssign doc)
        {
            if (doc == null)
                throw new ArgumentNullException(nameof(doc));
            this.documents.Add(doc);
        }

        public void Add(MembersForRoleAndLang memberForRoleAndLang)
        {
            if (memberForRoleAndLang == null)
                throw new ArgumentNullException(nameof(memberForRoleAndLang));
            this.membersForRoleAndLang.Add(memberForRoleAndLang);
        }

        /// <summary>
        /// Removes only the member pools; the documents added so far stay.
        /// </summary>
        public void ClearMembers()
        {
            membersForRoleAndLang.Clear();
        }

        /// <summary>
        /// Both properties expose the internal lists typed as IEnumerable, so callers see later Add
        /// calls.
        /// </summary>
        public IEnumerable<DocToAutoAssign> Documents => documents;
        public IEnumerable<MembersForRoleAndLang> MembersForRoleAndLang => membersForRoleAndLang;
    }
}
