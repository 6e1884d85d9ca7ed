/*
 * Walks an array of document rows in order, handing out each row as a SegmentPairData built from
 * the row index and its source and target segments. The position starts at -1, so the first
 * MoveNext lands on row 0. Current is only valid after a MoveNext that returned true.
 */
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
    /// <summary>
    /// This class allows enumerating over the rows of a document
    /// with a foreach. Each row is returned as a pair of its
    /// source and target segments, together with its row index.
    /// </summary>
    public class ReferenceDocSourceSegmentIterator : IEnumerator<SegmentPairData>
    {
        private DocumentRow[] documentRows;

        public ReferenceDocSourceSegmentIterator(DocumentRow[] documentRows)
        {
            this.documentRows = documentRows;
        }
        private bool isDisposed = false;
        /// <summary>
        /// Only sets a flag; the iterator holds nothing that needs releasing, and the row array
        /// stays usable.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
        }
        int position = -1;
        public bool MoveNext()
        {
            // Once the end is reached, MoveNext returns false and leaves position at Length + 1.
            // Any later call then throws until Reset is called.
            if (position > documentRows.Length) throw new InvalidOperationException("Already passed last element");
            position++;
            return position < documentRows.Length;
        }
        public void Reset()
        {
            position = -1;
        }
        public SegmentPairData Current
        {
            get
            {
                if (position < 0 || position >= documentRows.Length)
                    throw new System.InvalidOperationException();
                else
                    return new SegmentPairData(
                        (int)documentRows[position].RowIdx,
                        documentRows[position].SourceSegment,
                        documentRows[position].TargetSegment);
            }
        }
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return this.Current;
            }
        }
    }
}
