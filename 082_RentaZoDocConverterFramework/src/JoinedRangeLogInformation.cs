namespace RentaZo.DocConverterFramework
{
    internal class JoinedRangeLogInformation
    {
        public JoinedRangeLogInformation(int rowNumber,int sourceRowSegmentCount, int targetRoSegmentCount, int joinedSegmentRowNumber, int sourceJoinedSegmentsCount, int targetJoinedSegmentsCount)
        {
            RowNumber = rowNumber;
            SourceRowSegmentCount = sourceRowSegmentCount;
            TargetRowSegmentCount = targetRoSegmentCount;
            JoinedSegmentRowNumber = joinedSegmentRowNumber;
            SourceJoinedSegmentsCount = sourceJoinedSegmentsCount;
            TargetJoinedSegmentsCount = targetJoinedSegmentsCount;
        }
        /// <summary>
        /// Joined range appears at this row
        /// </summary>
        public int RowNumber { get; }

        /// <summary>
        /// source row segment count
        /// </summary>
        public int SourceRowSegmentCount { get; }
        
        /// <summary>
        /// target row segment count
        /// </summary>
        public int TargetRowSegmentCount { get; }
        
        /// <summary>
        /// The new row number of the joined segment
        /// </summary>
        public int JoinedSegmentRowNumber{ get; }

        /// <summary>
        /// the number of segments used for the joined text source
        /// </summary>
        public int SourceJoinedSegmentsCount { get; }

        /// <summary>
        /// the number of segments used for the joined text target
        /// </summary>
        public int TargetJoinedSegmentsCount { get; }
    }
}
