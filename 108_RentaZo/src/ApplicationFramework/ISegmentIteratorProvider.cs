/*
 * Sequence of segment pairs that also reports its size.
 */
using System.Collections.Generic;

namespace RentaZo.ApplicationFramework
{
    public interface ISegmentIteratorProvider : IEnumerable<CoreStructures.SegmentPairData>
    {
        int Count { get; }
    }
}
