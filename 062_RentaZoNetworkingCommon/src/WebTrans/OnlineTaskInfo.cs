using System;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>A task of the calling user in an online project (a document or division in a workflow role).</summary>
    [Serializable]
    public class OnlineTaskInfo
    {
        public Guid ProjectGuid;
        public Guid DocumentGuid;
        public int RoleOfUser;
        public int WorkFlowStatus;
        public string SourceLangCode;
        public string TargetLangCode;
        public string TranslationDocName;
        public DateTime DeadlineForCurrentWorkflowStatus;
        public DateTime DeliveryDate;
        public string ProjectName;
        public bool HasDiscussionTopics;
        public bool CanBid;
        public bool CanDeliver;
        public bool HasComments;
        public bool HasAnalysisReports;
        public bool AllowOverlappingWorkflow;
        public int TaskType;
        public RentaZo.Networking.Common.ServerProject.BiddingStatus BiddingStatus;
        public DateTime BiddingDeadline;
        public string[] UsersOfBidding;
        public bool IsDivision;
        public bool WebTransEnabled;
        public SegmentCounts SegmentStatistics;
        public TaskDivisionInfo DivisionInfo;
        public bool CommunicationDisabled;
        public string TranslationDocRelativePath;
    }
}
