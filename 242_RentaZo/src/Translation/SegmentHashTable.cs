using System;
using System.Collections.Generic;

namespace RentaZo.Translation
{
    /// <summary>
    /// Written from its callers (242's TranslationDocData and CollectionAccessor, 177's TranslationDocument):
    /// in no part. For each source segment hash, the row indexes of the document whose source has that hash
    /// (a hash with more than one row is a repetition inside the document). The row operations of the
    /// accessor (split, join, region replace) keep the indexes in step with the rows.
    /// </summary>
    [Serializable]
    public class SegmentHashTable : Dictionary<int, List<int>>
    {
        public SegmentHashTable() { }

        protected SegmentHashTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        /// <summary>Records that the row rowIndex has a source with this hash.</summary>
        public void AddNewIndex(int hash, int rowIndex)
        {
            List<int> rows;
            if (!TryGetValue(hash, out rows))
            {
                rows = new List<int>();
                this[hash] = rows;
            }
            if (!rows.Contains(rowIndex))
                rows.Add(rowIndex);
        }

        private void removeIndex(int hash, int rowIndex)
        {
            List<int> rows;
            if (TryGetValue(hash, out rows))
            {
                rows.Remove(rowIndex);
                if (rows.Count == 0)
                    Remove(hash);
            }
        }

        // every index at or after fromIndex moves by delta
        private void shiftFrom(int fromIndex, int delta)
        {
            if (delta == 0)
                return;
            foreach (List<int> rows in Values)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i] >= fromIndex)
                        rows[i] += delta;
                }
            }
        }

        /// <summary>The row split into itself (hash firstHash) and a new row after it (hash secondHash).</summary>
        public void CorrectAfterSplit(int origHash, int firstHash, int secondHash, int row)
        {
            removeIndex(origHash, row);
            shiftFrom(row + 1, 1);
            AddNewIndex(firstHash, row);
            AddNewIndex(secondHash, row + 1);
        }

        /// <summary>The rows from start on (one a hash in origHashes) were joined into the row start (hash newHash).</summary>
        public void CorrectAfterJoin(int[] origHashes, int newHash, int start)
        {
            for (int i = 0; i < origHashes.Length; i++)
                removeIndex(origHashes[i], start + i);
            shiftFrom(start + origHashes.Length, 1 - origHashes.Length);
            AddNewIndex(newHash, start);
        }

        /// <summary>The rows from replaceFrom on (hashes oldHashes) were replaced by rows with the hashes newHashes.</summary>
        public void CorrectAfterRegionReplace(int[] oldHashes, int[] newHashes, int replaceFrom)
        {
            for (int i = 0; i < oldHashes.Length; i++)
                removeIndex(oldHashes[i], replaceFrom + i);
            shiftFrom(replaceFrom + oldHashes.Length, newHashes.Length - oldHashes.Length);
            for (int i = 0; i < newHashes.Length; i++)
                AddNewIndex(newHashes[i], replaceFrom + i);
        }
    }
}
