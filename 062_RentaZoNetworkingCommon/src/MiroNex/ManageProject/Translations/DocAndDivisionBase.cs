/*
 * Holds the fields that documents and divisions share, plus two helpers their constructors use.
 * One converts the server assignment entry for a role key into a RoleAssignment. The other works
 * out which workflow statuses can be chosen, based on which role names are filled in. The fields
 * are writable so that derived constructors can set them.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    [DataContract]
    public abstract class DocAndDivisionBase
    {
        [DataMember]
        public Guid Id;

        [DataMember]
        public RoleAssignment TrAssignment;

        [DataMember]
        public RoleAssignment R1Assignment;

        [DataMember]
        public RoleAssignment R2Assignment;

        [DataMember]
        public WorkflowStatus WorkflowStatus;

        [DataMember]
        public WorkflowStatus[] AvailableWorkflowStatuses;

        [DataMember]
        public DocumentProgressInfo Progress;

        protected RoleAssignment convertRoleAssignments(
            ServerProject.DocumentAssignmentInfoCollection2 assignments,
            ushort role)
        {
            return RoleAssignment.FromServer(assignments[role]);
        }

        protected static WorkflowStatus[] getAvailableWorkflowStatuses(ServerProject.DocumentWorkflowInfo2 workflowInfo)
        {
            // Default: all workflow statuses are available.
            var result = Enum.GetValues(typeof(WorkflowStatus)).Cast<WorkflowStatus>().ToList();

            // If the user names on the translator, reviewer1 or reviewer2
            // roles are empty, the users cannot manually choose the corresponding workflow status, only the NotNeeded.
            if (string.IsNullOrEmpty(workflowInfo.TranslatorName))
            {
                // Example: with an empty TranslatorName and both reviewer names set, the result
                // holds every status except TrNotStarted and TrInProgress. RemoveAll keeps the
                // remaining values in the order Enum.GetValues returned them.
                result.RemoveAll(s => s == WorkflowStatus.TrNotStarted ||
                                      s == WorkflowStatus.TrInProgress);
            }

            if (string.IsNullOrEmpty(workflowInfo.Reviewer1Name))
            {
                result.RemoveAll(s => s == WorkflowStatus.R1NotStarted ||
                                      s == WorkflowStatus.R1InProgress);
            }

            if (string.IsNullOrEmpty(workflowInfo.Reviewer2Name))
            {
                result.RemoveAll(s => s == WorkflowStatus.R2NotStarted ||
                                      s == WorkflowStatus.R2InProgress);
            }

            // A new array is built on each call, so a caller that keeps or changes it affects no
            // other caller.
            return result.ToArray();
        }
    }
}
