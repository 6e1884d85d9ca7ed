/*
 * Describes an online task that is open for first-accept bidding, as a DataContract type. Besides
 * the shared fields passed to OnlineTask's protected constructor, it holds only a nullable bidding
 * deadline.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Online task which can be accepted by the given language service provider
    /// </summary>
    [DataContract]
    public class FirstAcceptTask : OnlineTask
    {
        /// <summary>
        /// Unlike most properties in this family, the setter is public, so the deadline can be
        /// changed after construction; null leaves this object without a bidding deadline.
        /// </summary>
        [DataMember]
        public DateTime? BiddingDeadline { get; set; }

        /// <summary>
        /// Shared arguments are forwarded to the base in its own order, and biddingDeadline is read
        /// from the second-to-last position, just before isTaskInUserWorkflow.
        /// </summary>
        public FirstAcceptTask(
            Guid projectGuid,
            Guid documentGuid,
            WorkflowStatus workflowStatus,
            string sourceLangCode,
            string targetLangCode,
            string documentName,
            string projectName,
            DateTime workflowStatusDeadline,
            OnlineTaskStatuses taskStatuses,
            UserProgressInfo userProgressInfo,
            SizeInfo size,
            AssignmentRole userRole,
            string documentRelativePath,
            OnlineTaskDivisionInfo divisionInfo,
            bool hasDiscussionTopics,
            bool hasAnalysisReports,
            bool isDivision,
            bool allowOverlappingWorkflow,
            bool communicationDisabled,
            DateTime? biddingDeadline,
            bool isTaskInUserWorkflow)
            : base(
                  projectGuid,
                  documentGuid,
                  workflowStatus,
                  sourceLangCode,
                  targetLangCode,
                  documentName,
                  projectName,
                  workflowStatusDeadline,
                  userProgressInfo,
                  size,
                  userRole,
                  documentRelativePath,
                  divisionInfo,
                  hasDiscussionTopics,
                  hasAnalysisReports,
                  isDivision,
                  allowOverlappingWorkflow,
                  communicationDisabled,
                  isTaskInUserWorkflow)
        {
            // Assigned after the base constructor has stored every shared field.
            BiddingDeadline = biddingDeadline;
        }
    }
}
