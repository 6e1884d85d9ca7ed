/*
 * Keeps the latest assignment state of one document for one role. UpdateWithChanges takes the
 * assignee from a history document record and the deadline, creation time and id from the history
 * entry. Before it does so, it moves the old assignee into PreviousAssignmentUserName. Only
 * DeliveryStatus can be written from outside in any other way.
 */
using System;
using System.Windows;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    [Serializable]
    public class HandoffDocumentInfoForRole
    {
        private string currentAssignmentUserName;
        public string CurrentAssignmentUserName
        {
            get
            {
                return currentAssignmentUserName;
            }

            private set
            {
                currentAssignmentUserName = value;
            }
        }

        private string previousAssignmentUserName;
        public string PreviousAssignmentUserName
        {
            get
            {
                return previousAssignmentUserName;
            }

            private set
            {
                previousAssignmentUserName = value;
            }
        }

        private DateTime deadline;
        public DateTime Deadline
        {
            get
            {
                return deadline;
            }

            private set
            {
                deadline = value;
            }
        }

        private DateTime created;
        public DateTime Created
        {
            get
            {
                return created;
            }

            private set
            {
                created = value;
            }
        }

        private Guid handoffId;
        public Guid HandoffId
        {
            get
            {
                return handoffId;
            }

            private set
            {
                handoffId = value;
            }
        }

        /// <summary>
        /// This is the only public setter here, and UpdateWithChanges leaves it untouched, so the
        /// status is kept across reassignments.
        /// </summary>
        private HandoffDeliveryStatus deliveryStatus;
        public HandoffDeliveryStatus DeliveryStatus
        {
            get
            {
                return deliveryStatus;
            }

            set
            {
                deliveryStatus = value;
            }
        }

        public void UpdateWithChanges(HandoffHistoryDocumentInfo handoffHistoryDocumentInfo, HandoffHistoryEntry handoffHistoryEntry)
        {
            // Must run before the next line, or the old assignee would be lost. Example: current
            // A, and an entry assigning B, give current B and previous A.
            PreviousAssignmentUserName = CurrentAssignmentUserName;
            // The history record's own previous user is not used, because the previous value comes
            // from this object's state.
            CurrentAssignmentUserName = handoffHistoryDocumentInfo.CurrentAssignmentUserName;
            Deadline = handoffHistoryEntry.Deadline;
            Created = handoffHistoryEntry.Created;
            HandoffId = handoffHistoryEntry.Id;
        }
    }
}
