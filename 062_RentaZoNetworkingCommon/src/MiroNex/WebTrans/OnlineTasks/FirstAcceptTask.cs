using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Online FAT data that can be viewed in the WebTrans app - notation of a FAT
    /// task which is bidded but not assigned yet. They can be shown in the Online
    /// translation tasks window.
    /// </summary>
    [DataContract]
    public class FirstAcceptTask : OnlineTask
    {
        /// <summary>
        /// Null when the bid has no deadline. Deserialization sets this public, writable field, so
        /// clients may change it.
        /// </summary>
        [DataMember]
        public DateTime? BiddingDeadline;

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
        public FirstAcceptTask(
            Guid projectGuid,
            Guid documentGuid,
            WorkflowStatus workflowStatus, 
            string sourceLangCode, string targetLangCode, 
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
            // The task statuses argument is accepted but not stored, and it is not passed to the
            // base constructor.
            BiddingDeadline = biddingDeadline;
        }
    }
}
