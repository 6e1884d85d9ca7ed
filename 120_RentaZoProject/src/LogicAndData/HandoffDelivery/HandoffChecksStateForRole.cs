/*
 * Holds the check results for one handoff role: completeness errors, conflicts and assignment
 * changes. Each list starts empty, so callers can add to it without a null check; the setters
 * replace the whole list.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    [Serializable]
    public class HandoffChecksStateForRole
    {
        private List<HandoffCheckCompletenessError>
            completenessErrors = new List<HandoffCheckCompletenessError>();
        public List<HandoffCheckCompletenessError> CompletenessErrors
        {
            get { return completenessErrors; }
            set { completenessErrors = value; }
        }
        private List<HandoffCheckConflict>
            conflicts = new List<HandoffCheckConflict>();
        public List<HandoffCheckConflict> Conflicts
        {
            get { return conflicts; }
            set { conflicts = value; }
        }

        /// <summary>
        /// HandoffChecksController clears this list and refills it on each status update for the
        /// role.
        /// </summary>
        private List<HandoffCheckAssingmentChange>
            assignmentChanges = new List<HandoffCheckAssingmentChange>();
        public List<HandoffCheckAssingmentChange> AssignmentChanges
        {
            get { return assignmentChanges; }
            set { assignmentChanges = value; }
        }
    }
}
