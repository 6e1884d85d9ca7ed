/*
 * Declares splitting a segment at its tags into a list of tag-free ranges.
 */
using System.Collections.Generic;

using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface ISegmentByTagSplitter
    {
        List<NoTagRange> SplitByTags(Segment segment);
    }
}
