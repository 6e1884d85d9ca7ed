using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Holds the members shared by ongoing, delivered and first-accept tasks; the subclasses add
    /// only their own fields.
    /// </summary>
    [DataContract]

    public abstract class OnlineTask
    {
        /// <summary>
        /// The guid of the project.
        /// </summary>
        [DataMember]
        public Guid ProjectGuid { get; private set; }
        
        /// <summary>
        /// The guid of the document task.
        /// </summary>
        [DataMember]
        public Guid DocumentGuid { get; private set; }
        
        /// <summary>
        /// The workflow status.
        /// </summary>
        [DataMember]
        public WorkflowStatus WorkflowStatus { get; private set; }
        
        /// <summary>
        /// The language code of the source language.
        /// </summary>
        [DataMember]
        public string SourceLangCode { get; private set; }
        
        /// <summary>
        /// The language code of the target language.
        /// </summary>
        [DataMember]
        public string TargetLangCode { get; private set; }
        
        /// <summary>
        /// Name of the document.
        /// </summary>
        [DataMember]
        public string DocumentName { get; private set; }
        
        /// <summary>
        /// Name of the project.
        /// </summary>
        [DataMember]
        public string ProjectName { get; private set; }
       
        /// <summary>
        /// The workflow status deadline.
        /// </summary>
        [DataMember]
        public DateTime WorkflowStatusDeadline { get; private set; }
        
        /// <summary>
        /// The size of the document task.
        /// </summary>
        [DataMember]
        public SizeInfo Size { get; private set; }
        
        /// <summary>
        /// The role of the user if he is included in the map of workflow.
        /// </summary>
        [DataMember]
        public AssignmentRole UserRole { get; private set; }
        
        /// <summary>
        /// The user progress to the workflow.
        /// </summary>
        [DataMember]
        public UserProgressInfo UserProgressInfo { get; private set; }
        
        /// <summary>
        /// A relative path identifying the document in the project.
        /// Used to show the proper relative path on the UI.
        /// </summary>
        [DataMember]
        public string DocumentRelativePath { get; set; }

        /// <summary>
        /// The infos of the document division.
        /// </summary>
        [DataMember]
        public OnlineTaskDivisionInfo DivisionInfo { get; private set; }
        
        /// <summary>
        /// True, if the document has any discussion topics.
        /// </summary>
        [DataMember]
        public bool HasDiscussionTopics { get; private set; }

        /// <summary>
        /// True, if the project has any analysis reports.
        /// </summary>
        [DataMember]
        public bool HasAnalysisReports { get;  private set;}

        /// <summary>
        /// True, if the task is a division task.
        /// </summary>
        [DataMember]
        public bool IsDivision { get; private set; }

        /// <summary>
        /// True, if the project allows to translate the docuement in overlapping workflow.
        /// </summary>
        [DataMember]
        public bool AllowOverlappingWorkflow { get; private set; }

        /// <summary>
        /// True, if the communitacion is disabled in the project.
        /// </summary>
        [DataMember]
        public bool CommunicationDisabled { get; private set; }

        /// <summary>
        /// Sent alongside the IsStatusNotInWorkflowOfUser flag that OnlineTaskStatuses may carry;
        /// the two are set separately and nothing here keeps them in step.
        /// </summary>
        [DataMember]
        public bool IsTaskInUserWorkflow { get; private set; }

        /// <summary>
        /// Protected so that only subclasses can build it. Every argument is stored as given,
        /// without any check.
        /// </summary>
        protected OnlineTask(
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
            bool isTaskInUserWorkflow)
        {
            ProjectGuid = projectGuid;
            DocumentGuid = documentGuid;
            WorkflowStatus = workflowStatus;
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            DocumentName = documentName;
            ProjectName = projectName;
            WorkflowStatusDeadline = workflowStatusDeadline;
            UserProgressInfo = userProgressInfo;
            Size = size;
            UserRole = userRole;
            DocumentRelativePath = documentRelativePath;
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
