/*
 * Describes an online task the user has already delivered, as a DataContract type. It adds two
 * values, the task statuses and the delivery time, to the shared fields that OnlineTask's
 * protected constructor stores. Every other constructor argument is forwarded unchanged to that
 * base constructor, so the base fields are set first and the two own properties afterwards.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Online task that is in delivered state.
    /// </summary>
    [DataContract]
    public class DeliveredTask : OnlineTask
    {
        /// <summary>
        /// Represents details about the delivered task.
        /// </summary>
        [DataMember]
        public OnlineTaskStatuses TaskStatuses { get; private set; }

        /// <summary>
        /// The date, when the document was delivered.
        /// </summary>
        [DataMember]
        public DateTime? DeliveredAt { get; private set; }

        /// <summary>
        /// Positional callers must follow this order: the shared fields first, then taskStatuses
        /// and deliveredAt, with isTaskInUserWorkflow last even though it goes to the base. This
        /// differs from OngoingTask's constructor, which puts canDeliver before taskStatuses.
        /// </summary>
        public DeliveredTask(
            Guid projectGuid,
            Guid documentGuid,
            WorkflowStatus workflowStatus,
            string sourceLangCode,
            string targetLangCode,
            string documentName,
            string projectName,
            DateTime workflowStatusDeadline,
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
            OnlineTaskStatuses taskStatuses,
            DateTime? deliveredAt,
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
            TaskStatuses = taskStatuses;
            // DeliveredAt is nullable and stored as given, so a null is accepted; nothing here
            // checks it against TaskStatuses.IsStatusDelivered.
            DeliveredAt = deliveredAt;
        }
    }
}
