/*
 * Lookup session over a corpus index that finds matches for one segment or many, each with its
 * context ID and neighbouring segments, and runs concordance searches over several texts.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.ReferenceDocuments.Common
{
	public interface ICorpusLookupSession : IDisposable
	{
		CorpusSegmentLookupResult LookupOne(SegmentFinalView lookupSegment, string contextID, SegmentFinalView precedingSegment, SegmentFinalView followingSegment);
		CorpusSegmentLookupResult[] LookupMany(SegmentFinalView[] lookupSegments, string[] contextIDs, SegmentFinalView[] precedingSegments, SegmentFinalView[] followingSegments);

		/// <summary>
		/// Extended concordance, work with multiple input strings.
		/// </summary>
		ConcordanceResult ConcordanceEx(string[] texts, ConcordanceSettings settings);
		/// <summary>
		/// Merges several lists of concordance items into one array under the given settings.
		/// </summary>
		ConcordanceItem[] MergeConcordanceResults(IReadOnlyList<ConcordanceItem[]> itemLists, ConcordanceSettings settings);
	}
}
