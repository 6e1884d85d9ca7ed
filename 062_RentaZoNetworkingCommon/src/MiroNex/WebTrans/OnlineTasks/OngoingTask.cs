using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject;
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Ongoing task data that can be viewed in the WebTrans app. They are shown in the
    /// Online translation tasks window.
    /// </summary>
    [DataContract]
    public class OngoingTask : OnlineTask
    {
        /// <summary>
        /// The null initializer does not run during deserialization, but the field is still null
        /// when no statuses were sent.
        /// </summary>
        [DataMember]
        public readonly OnlineTaskStatuses TaskStatuses = null;
        /// <summary>
        /// Whether the user can deliver this task now.
        /// </summary>
        [DataMember]
        public readonly bool CanDeliver;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="projectGuid">GUID of the project side document is in.</param>
        /// <param name="documentGuid">GUID of the document.</param>
        /// <param name="workflowStatus">Current workflow status of the document.</param>
        /// <param name="workflowStatusDeadline">Workflow status deadline.</param>
        /// <param name="sourceLangCode">Source languages of the project.</param>
        /// <param name="targetLangCode">Target languages of the project.</param>
        /// <param name="documentName">Name of the document.</param>
        /// <param name="userProgressInfo">Progress of the translator.</param>
        /// <param name="size">Character/segment/word info for the document.</param>
        /// <param name="userRole">Role of the user in this workflow.</param>
        /// <param name="documentRelativePath">Relative path of the document. Null, if the document does not have a path.</param>
        /// <param name="divisionInfo">Division info for the task.</param>
        /// <param name="hasDiscussionTopics">True if the document has discussion topics.</param>
        /// <param name="hasAnalysisReports">True if the document has analysis reports that can be viewed.</param>
        /// <param name="canDeliver">True if the user can deliver this ongoing task</param>
        public OngoingTask(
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
            bool canDeliver,
            OnlineTaskStatuses taskStatuses,
            bool isTaskInUserWorkflow
            )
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
                isTaskInUserWorkflow

            )
        {
            // The task statuses may be null. Readers must check before using them.
            this.TaskStatuses = taskStatuses;
            this.CanDeliver = canDeliver;
        }
    }
}
