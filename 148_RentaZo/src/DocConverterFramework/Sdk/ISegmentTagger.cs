using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Interface for core structures segment taggers to apply on match ranges
    /// </summary>
    public interface ISegmentTagger
    {
        /// <summary>
        /// Do taggging on the given ranges of the segment
        /// </summary>
        /// <param name="segmentToTag">contains the text which be to tagged</param>
        /// <param name="segmentRanges">coordinates for the tagged fragments</param>
        /// <returns>Tagged segment</returns>
        Segment TagSegment(Segment segmentToTag, List<SegmentRange> segmentRanges);
    }
}
