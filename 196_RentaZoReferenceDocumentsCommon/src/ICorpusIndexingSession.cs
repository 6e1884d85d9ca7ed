/*
 * Indexing session that takes segments in bunches and then commits them.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	public interface ICorpusIndexingSession : IDisposable
    {
		void ProcessBunch(SegmentToIndex[] segmentsToIndex);
        void Commit();
    }
}
