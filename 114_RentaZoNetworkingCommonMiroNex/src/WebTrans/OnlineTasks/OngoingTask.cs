/*
 * Describes an ongoing online task as a DataContract type. It extends the shared OnlineTask fields
 * with the task statuses and a flag saying whether the user may deliver it. The constructor
 * forwards the shared arguments to OnlineTask's protected constructor and then stores its two own
 * values.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Contains data of an "OngoingTask".
    /// </summary>
    /// <seealso cref="RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks.OnlineTask" />
    [DataContract]

    public class OngoingTask : OnlineTask
    {
        /// <summary>
        /// The details about the StatusDelivered, StatusInProgress and StatusUpcoming properties.
        /// </summary>
        [DataMember]
        public OnlineTaskStatuses TaskStatuses { get; private set; }
        /// <summary>
        /// True, if the user can deliver the task.
        /// </summary>
        [DataMember]
        public bool CanDeliver { get; private set; }

        /// <summary>
        /// The own values come in the order canDeliver, then taskStatuses, with
        /// isTaskInUserWorkflow last; because they sit between base parameters, positional callers
        /// must match this exact order, which differs from DeliveredTask's.
        /// </summary>
        public OngoingTask(
            Guid projectGuid, 
            Guid documentGuid, 
            WorkflowStatus workflowStatus, 
            string sourceLangCode, 
            string targetLangCode, 
            string documentName, string 
            projectName, 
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
            bool canDeliver,
            OnlineTaskStatuses taskStatuses,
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
            // TaskStatuses is stored as given and CanDeliver is not derived from it, so a caller
            // can pass a status set and a delivery flag that disagree.
            TaskStatuses = taskStatuses;
            CanDeliver = canDeliver;
        }
    }
}
