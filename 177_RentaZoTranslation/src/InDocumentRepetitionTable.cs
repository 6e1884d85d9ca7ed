/*
 * Keeps, for each source-segment hash value, the list of segment indexes that carry that hash, so
 * repeated segments in a document can be found together. An index is moved from its old hash to
 * its new one after an edit, and removing an index leaves the hash's list in place, even if it
 * becomes empty.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using RentaZo.CoreStructures;
using RentaZo.Translation;

namespace RentaZo.Translation
{
    public class InDocumentRepetitionTable
    {
        #region Data
        Dictionary<int, List<int>> sourceHashes = new Dictionary<int, List<int>>();
        #endregion
        
        #region Interface

        /// <summary>
        /// Returns the stored list itself, not a copy; a hash that was never added throws
        /// KeyNotFoundException.
        /// </summary>
        public IList<int> GetSegmentIndexesWithSameHash(int segmentHashValue)
        {
            return sourceHashes[segmentHashValue];
        }

        #endregion

        #region Internal implementation

        internal void AddSegmentHash(int segmentIndex, int segmentHashValue)
        {
            if (sourceHashes.ContainsKey(segmentHashValue))
            {
                // The duplicate check keeps each index at most once per hash.
                if (sourceHashes[segmentHashValue].Contains(segmentIndex) == false)
                {
                    sourceHashes[segmentHashValue].Add(segmentIndex);
                }
            }
            else
            {
                sourceHashes[segmentHashValue] = new List<int>(new int[] { segmentIndex });
            }
        }

        internal void Remove(int segmentIndex, int segmentHashValue)
        {
            sourceHashes[segmentHashValue].Remove(segmentIndex);
        }

        internal void CorrectSegmentHashAfterEdit(int segmentIndex, int oldHash, int newHash)
        {
            // The old hash must be the one the index was stored under; an unknown old hash throws
            // before the new hash is added.
            Remove(segmentIndex, oldHash);
            AddSegmentHash(segmentIndex, newHash);
        }
        #endregion
    }
}
