/*
 * Collects the outcome of an assignment run as assignment items and warnings, both appended
 * through Add overloads that reject null. The AssignmentItem constructor enforces member-count
 * rules for each assignment type and requires a bidding deadline for FirstAccept. The
 * AssignmentWarning constructor requires an assignee count for the multiple-assignee warning.
 * FindAssignment looks up an item by document and numeric role code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ProjectOperations.Assignment
{
    public class AutoAssignmentResult
    {
        private readonly List<AssignmentItem> assignments = new List<AssignmentItem>();
        private readonly List<AssignmentWarning> warnings = new List<AssignmentWarning>();

        public void Add(AssignmentItem assignment)
        {
            if (assignment == null)
                throw new ArgumentNullException(nameof(assignment));
            assignments.Add(assignment);
        }

        public void Add(AssignmentWarning warning)
        {
            if (warning == null)
                throw new ArgumentNullException(nameof(warning));
            this.warnings.Add(warning);
        }

        public IEnumerable<AssignmentItem> Assigments => assignments;
        public IEnumerable<AssignmentWarning> Warnings => warnings;

        /// <summary>
        /// SingleOrDefault returns null when no item matches and throws InvalidOperationException
        /// when two items share the document and role. Add does not check for such duplicates, so
        /// callers must keep at most one item for each pair.
        /// </summary>
        public AssignmentItem FindAssignment(Guid docGuid, ushort role)
        {
            return assignments.SingleOrDefault(a => a.DocumentGuid == docGuid && a.Role == role);
        }
    }

    /// <summary>
    /// All fields are fixed at construction except IcrConfigId, which can be set afterwards.
    /// </summary>
    public class AssignmentItem
    {
        public readonly Guid DocumentGuid;
        public readonly string DocumentName;
        public readonly string LanguageCode;
        public readonly ushort Role;
        public readonly Guid[] MemberGuids;
        public readonly string[] MemberNames;
        public readonly AutoAssignmentTypes AssignmentType;
        public readonly DateTime Deadline;
        public readonly DateTime BiddingDeadline;
        public Guid? IcrConfigId { get; set; }

        public AssignmentItem(Guid documentGuid, string documentName, string languageCode, ushort role, Guid[] memberGuids, string[] memberNames, AutoAssignmentTypes assignmentType, DateTime deadline, DateTime? biddingDeadline = null)
        {
            // Only Unassign items skip these checks, so their member arrays may be null or empty.
            if (assignmentType != AutoAssignmentTypes.Unassign)
            {
                if (memberGuids == null || memberGuids.Length == 0)
                {
                    throw new ArgumentNullException("userGuids");
                }
                if (memberNames == null || memberNames.Length == 0)
                {
                    throw new ArgumentNullException("userNames");
                }
                if (memberGuids.Length != memberNames.Length)
                {
                    throw new ArgumentException("UserNames and UserGuids mismatch.");
                }
            }

            // The checks below read memberGuids.Length only for types other than Unassign, and
            // those arrays have already passed the null and empty checks above.
            if (assignmentType == AutoAssignmentTypes.FirstAccept && memberGuids.Length < 2)
            {
                throw new ArgumentException("Invalid FirstAccept assignment.");
            }

            // Together with the non-empty check, this makes SimpleAssign, and Subvendor below,
            // take exactly one member.
            if (assignmentType == AutoAssignmentTypes.SimpleAssign && memberGuids.Length > 1)
            {
                throw new ArgumentException("Invalid simple assignment.");
            }

            if (assignmentType == AutoAssignmentTypes.Subvendor && memberGuids.Length > 1)
            {
                throw new ArgumentException("Invalid subvendor assignment.");
            }

            // FirstAccept items need at least two members and a bidding deadline, while other
            // types may omit the deadline.
            if (assignmentType == AutoAssignmentTypes.FirstAccept && !biddingDeadline.HasValue)
            {
                throw new ArgumentNullException(nameof(biddingDeadline));
            }

            this.DocumentGuid = documentGuid;
            this.DocumentName = documentName;
            this.LanguageCode = languageCode;
            this.Role = role;
            this.MemberGuids = memberGuids;
            this.MemberNames = memberNames;
            this.AssignmentType = assignmentType;
            this.Deadline = deadline;
            // A missing bidding deadline is stored as DateTime.MinValue.
            this.BiddingDeadline = biddingDeadline ?? DateTime.MinValue;
        }
    }

    public class AssignmentWarning
    {
        public enum Warnings
        {
            NoSuitableAsignee,
            AlreadyAssigned,
            MultipleSuitableAsignee,
            SameUserMultipleRoles,
            PackageAssignmentInProgress
        }

        public readonly Guid DocumentGuid;
        public readonly string DocumentName;
        public readonly string LanguageCode;
        public readonly ushort Role;
        public readonly int? MultipleSuitableAsigneeCount;
        public readonly Warnings Warning;

        public AssignmentWarning(Guid documentGuid, string documentName, string languageCode, ushort role, Warnings warning, int? multipleSuitableAsigneeCount = null)
        {
            // Only this warning requires a count; the other warnings accept a count or null.
            if (warning == Warnings.MultipleSuitableAsignee && multipleSuitableAsigneeCount == null)
            {
                throw new ArgumentException("MultipleSuitableasignee needs number of users");
            }

            this.DocumentGuid = documentGuid;
            this.DocumentName = documentName;
            this.LanguageCode = languageCode;
            this.Role = role;
            this.Warning = warning;
            this.MultipleSuitableAsigneeCount = multipleSuitableAsigneeCount;
        }
    }
}
