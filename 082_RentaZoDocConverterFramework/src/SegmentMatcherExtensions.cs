using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// ImportWorker's regex segmentation in the form its editor callers use: a method of the segmenter.
    /// </summary>
    public static class SegmentMatcherExtensions
    {
        public static List<CharIndex> GetSegmentationPositions(this ISegmentMatcher segmenter, Segment segment, bool source = true)
        {
            return ImportWorker.GetSegmentationPositions(segmenter, segment, source);
        }
    }
}
