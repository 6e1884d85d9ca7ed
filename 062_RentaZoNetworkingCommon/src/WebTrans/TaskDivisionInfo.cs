using System;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>The division an online task is about.</summary>
    [Serializable]
    public class TaskDivisionInfo
    {
        public Guid DivisionGuid;
        public Guid FirstRowGuid;
        public Guid LastRowGuid;
        public int FirstRowIndex;
        public int LastRowIndex;
        public SegmentCounts SegmentStatistics;
    }
}
