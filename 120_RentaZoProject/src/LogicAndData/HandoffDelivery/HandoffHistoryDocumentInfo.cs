/*
 * Records one document as it was handed off in a single history entry: the base identity, the
 * assignee at that time, the one before it, and a delivery status. Both constructors start the
 * status at NotDelivered, and only DeliveryStatus can change afterwards. HandoffHistoryEntry reads
 * this status from every document to work out the entry's overall status.
 */
using System;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    [Serializable]
    public class HandoffHistoryDocumentInfo : HandoffDocumentInfoBase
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

        /// <summary>
        /// The only public setter here, and the per-document values it holds feed
        /// HandoffHistoryEntry.DeliveryStatus.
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

        #region Constructors

        public HandoffHistoryDocumentInfo(Guid docId, string docName, bool docIsView, string langShortName,
            string currentAsignee, string previousAsignee)
            : base(docId, docName, docIsView, langShortName)
        {
            CurrentAssignmentUserName = currentAsignee;
            PreviousAssignmentUserName = previousAsignee;
            DeliveryStatus = HandoffDeliveryStatus.NotDelivered;
        }

        /// <summary>
        /// Copies only the four base values from otherDocInfo, so a HandoffDocumentInfo passed here
        /// contributes none of its per-role data.
        /// </summary>
        public HandoffHistoryDocumentInfo(HandoffDocumentInfoBase otherDocInfo, string currentAsignee, string previousAsignee) 
            : base(otherDocInfo)
        {
            CurrentAssignmentUserName = currentAsignee;
            PreviousAssignmentUserName = previousAsignee;
            DeliveryStatus = HandoffDeliveryStatus.NotDelivered;
        }

        #endregion
    }
}
