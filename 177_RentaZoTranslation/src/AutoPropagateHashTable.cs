using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
	/// <summary>
	/// This class stores segment hashes, with a List of segment indices for every given hash
	/// ideally, a hash of a segment is unique in the list (one hash mapped to 1 item in the list)
	/// </summary>
	public class AutoPropagateHashTable
	{
		/// <summary>
		/// Maps a hash to the indices of segments with that hash. Different segments can share a
		/// hash, so callers still need the comparer's Equals to confirm a match.
		/// </summary>
		private readonly Dictionary<int, IList<int>> sourceHashes = new Dictionary<int, IList<int>>();
		private readonly IEqualityComparer<Segment> segmentComparer = SegmentEqualityComparerFactory.AutoPropagation("");

		public IList<int> GetSegmentIndexesWithSameHash(Segment segment)
		{
			var hash = GetFinalViewHash(segment);
			// Throws KeyNotFoundException for a hash that was never added. Use
			// TryGetSegmentIndexesWithSameHash when the segment may be unknown.
			return sourceHashes[hash];
		}
		public bool TryGetSegmentIndexesWithSameHash(Segment segment, out IList<int> segmentIndices)
		{
			var hash = GetFinalViewHash(segment);
			return sourceHashes.TryGetValue(hash, out segmentIndices);
		}

		internal void AddSegmentHash(int segmentIndex, Segment segment)
		{
			var hash = GetFinalViewHash(segment);

			if (sourceHashes.ContainsKey(hash))
			{
				// Adding the same index twice leaves the list unchanged.
				if (!sourceHashes[hash].Contains(segmentIndex))
				{
					sourceHashes[hash].Add(segmentIndex);
				}
			}
			else
			{
				sourceHashes[hash] = new List<int>(1) { segmentIndex };
			}
		}

		internal void Remove(int segmentIndex, Segment segment)
		{
			var hash = GetFinalViewHash(segment);
			// The segment must hash the same as when it was added, or the lookup throws. Removing
			// the last index leaves an empty list under the key.
			sourceHashes[hash].Remove(segmentIndex);
		}

		private int GetFinalViewHash(Segment segment)
		{
			return segmentComparer.GetHashCode(segment);
		}
	}
}
