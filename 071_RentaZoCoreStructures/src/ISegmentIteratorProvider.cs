/*
 * An enumerable of segment pairs that also reports its size through Count.
 */
using System.Collections.Generic;

namespace RentaZo.CoreStructures
{
    public interface ISegmentIteratorProvider : IEnumerable<SegmentPairData>
    {
        int Count { get; }
    }
}
