using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject;
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Online task data that can be viewed in the WebTrans app. They are shown in the
    /// Online translation tasks window.
    /// </summary>
    [DataContract]
    public abstract class OnlineTask
    {
        /// <summary>
        /// GUID of the project side document is in.
        /// </summary>
        [DataMember]
        public readonly Guid ProjectGuid;
        /// <summary>
        /// GUID of the document.
        /// </summary>
        [DataMember]
        public readonly Guid DocumentGuid;
        /// <summary>
        /// Current workflow status of the document.
        /// </summary>
        [DataMember]
        public readonly WorkflowStatus WorkflowStatus;
        /// <summary>
        /// Source languages of the project.
        /// </summary>
        [DataMember]
        public readonly String SourceLangCode;
        /// <summary>
        /// Target languages of the project.
        /// </summary>
        [DataMember]
        public readonly String TargetLangCode;
        /// <summary>
        /// Name of the document.
        /// </summary>
        [DataMember]
        public readonly String DocumentName;

        /// <summary>
        /// Name of the project.
        /// </summary>
        [DataMember]
        public readonly String ProjectName;

        /// <summary>
        /// Workflow status deadline.
        /// </summary>
        [DataMember]
        public readonly DateTime WorkflowStatusDeadline;
        /// <summary>
        /// Character/segment/word info for the document.
        /// </summary>
        [DataMember]
        public readonly SizeInfo Size;
        /// <summary>
        /// Role of the user in this workflow.
        /// </summary>
        [DataMember]
        public readonly AssignmentRole UserRole;
        /// <summary>
        /// Progress of the translator.
        /// </summary>
        [DataMember]
        public readonly UserProgressInfo UserProgressInfo = null;
        /// <summary>
        /// Relative path of the document. Null, if the document does not have a path.
        /// </summary>
        [DataMember]
        public String DocumentRelativePath;
        /// <summary>
        /// Division info for the task.
        /// </summary>
        [DataMember]
        public readonly OnlineTaskDivisionInfo DivisionInfo;
        /// <summary>
        /// True if the document has discussion topics.
        /// </summary>
        [DataMember]
        public readonly bool HasDiscussionTopics;
        /// <summary>
        /// True if the document has analysis reports that can be viewed.
        /// </summary>
        [DataMember]
        public readonly bool HasAnalysisReports;

        /// <summary>
        /// True when the task covers a division of a document rather than the whole document.
        /// DivisionInfo describes that division.
        /// </summary>
        [DataMember]
        public readonly bool IsDivision;

        /// <summary>
        /// Set per task and passed through unchanged.
        /// </summary>
        [DataMember]
        public readonly bool AllowOverlappingWorkflow;

        /// <summary>
        /// True if communication is disabled by user. 
        /// </summary>
        [DataMember]
        public readonly bool CommunicationDisabled;

        /// <summary>
        /// False when the task is not in the user's own workflow. See also
        /// OnlineTaskStatuses.IsStatusNotInWorkflowOfUser.
        /// </summary>
        [DataMember]
        public readonly bool IsTaskInUserWorkflow;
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
        public OnlineTask(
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
            bool isTaskInUserWorkflow
            )
        {
            // The data contract serializer skips this constructor and sets the readonly fields
            // directly. Any field added to the type must also be a DataMember, or it will be left
            // at its default on the receiving side.
            ProjectGuid = projectGuid;
            DocumentGuid = documentGuid;
            WorkflowStatus = workflowStatus;
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            DocumentName = documentName;
            ProjectName = projectName;
            WorkflowStatusDeadline = workflowStatusDeadline;
            // May be null. The "= null" initializer on this field does not run during
            // deserialization.
            UserProgressInfo = userProgressInfo;
            Size = size;
            UserRole = userRole;
            // Null when the document has no path. This is the only writable field on the type.
            DocumentRelativePath = documentRelativePath;
            // Null is allowed, for example when the task is not a division.
            DivisionInfo = divisionInfo;
            HasDiscussionTopics = hasDiscussionTopics;
            HasAnalysisReports = hasAnalysisReports;
            IsDivision = isDivision;
            AllowOverlappingWorkflow = allowOverlappingWorkflow;
            CommunicationDisabled = communicationDisabled;
            IsTaskInUserWorkflow = isTaskInUserWorkflow;
        }
    }
}
