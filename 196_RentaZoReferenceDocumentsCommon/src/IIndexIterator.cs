/*
 * Hands out segments to index, howMany per call, and is told when a batch finishes.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	public interface IIndexIterator : IDisposable
    {
		SegmentToIndex[] GetNextBunch(int howMany);
        void BatchFinished();
    }
}
