/*
 * Converts segment and document IDs to indexes, and those indexes back to a source or target
 * segment.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.QA;

public interface IQARunController
{
	void GetSegmentIndexes(Guid segmentId, Guid documentId, out short docIndex, out int segmentIndex);
	Segment GetSegmentByIndexes(short docIndex, int segmentIndex, bool source);
}
