using System;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A division of a server project document: its rows, statistics, size and workflow.
    /// </summary>
    [Serializable]
    public class DocDivisionInfo2
    {
        public readonly DivisionStaticInfo StaticInfo;
        public readonly DivisionDynamicInfo DynamicInfo;
        public readonly SegmentCounts SegmentStatistics;
        public readonly DocumentWorkflowInfo2 WorkflowInfo;
        public readonly DocumentAnalyzedSize AnalyzedSize;

        public Guid DivisionGuid => StaticInfo.DivisionGuid;

        public DocDivisionInfo2(DivisionStaticInfo staticInfo, DivisionDynamicInfo dynamicInfo, SegmentCounts segmentStatistics,
            DocumentWorkflowInfo2 workflowInfo, DocumentAnalyzedSize analyzedSize)
        {
            StaticInfo = staticInfo;
            DynamicInfo = dynamicInfo;
            SegmentStatistics = segmentStatistics;
            WorkflowInfo = workflowInfo;
            AnalyzedSize = analyzedSize;
        }
    }
}
