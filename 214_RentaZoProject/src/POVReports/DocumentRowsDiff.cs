using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Bridarix.Utils.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.Project.POVReports
{
    /// <summary>
    /// It is very common scenario when in a post-translation report we want to compare a reference translation
    /// with a student translation, but some students in the group might have used some segmentation rules that
    /// split many sentences onto two paragraphs, or the other way around. This results in document structures that
    /// are very different according to our logic that protects segments from the effects of noise
    /// (i.e. row insertions and deletions). This class helps us find those regions of these two
    /// document structures that look similar enough to compare without any adjustments using this logic.
    /// 
    /// For comparison's sake, we will find all row IDs that appear in both documents. The comparable regions
    /// are those:
    /// - that are interleaved by some number (maybe zero) of rows that do not share
    ///   any of their row IDs from the other document...
    /// - ... and start and end with a row that is also shared between the two documents.
    /// </summary>
    public static class DocumentRowsDiff
    {
        /// <summary>
        /// Compares the two source documents and lists regions of rows with the following properties:
        /// - they begin and end with a row ID that is shared by the two documents
        /// - they only have rows that may be joined with the next one
        ///   in-between those rows from the either document for which there is no counterpart in the other document.
        /// </summary>
        public static DiffResult DiffDocumentsFindIdenticalRowRegions(ReadOnlyRowCollection docA, ReadOnlyRowCollection docB)
        {
            // Regions are added in document order; each pairs a span of A with a span of B.
            var identicalRegions = new List<RowsRegion>();
            HashSet<Guid> commonRowIds = getCommonRowIds(docA, docB);

            // Both cursors only move forward, so every row of each document is visited once by the
            // collecting helper.
            int ix_docA = 0, ix_docB = 0;
            List<int> rowIndicesNotShared_docA = new List<int>(), rowIndicesNotShared_docB = new List<int>();

            while (ix_docA < docA.Count && ix_docB < docB.Count)
            {
                // Let's travel with the collections to the next common ID.
                // Collect the rows that had no common ID and may be joined with the next row:
                collectIndicesUntilNextCommonRowId(docA, commonRowIds, ref ix_docA, ref rowIndicesNotShared_docA);
                collectIndicesUntilNextCommonRowId(docB, commonRowIds, ref ix_docB, ref rowIndicesNotShared_docB);

                // A region of unshared rows is recorded only when both documents have joinable
                // unshared rows before the next shared row; if only one side has them, nothing is
                // recorded for that stretch.
                if (rowIndicesNotShared_docA.Count > 0 && rowIndicesNotShared_docB.Count > 0)
                {
                    // Reaching here inside the main loop means a shared row still follows in both
                    // documents, because the unshared ranges stopped on one.
                    Debug.Assert(ix_docA != docA.Count);
                    Debug.Assert(ix_docB != docB.Count);

                    // The region starts at the lowest collected index and its length is the count
                    // of joinable rows, so skipped non-joinable rows inside the span are not
                    // counted. For example, joinable rows 3 and 5 with row 4 not joinable give
                    // start 3, length 2.
                    identicalRegions.Add(new RowsRegion(
                        rowIndicesNotShared_docA.Min(), rowIndicesNotShared_docA.Count,
                        rowIndicesNotShared_docB.Min(), rowIndicesNotShared_docB.Count));
                }
                else
                {
                    // we have reached the end of the current non-joinable region.
                    // If both rows we reached are shared, the pair
                    // is added as a comparable region.

                    if (ix_docA < docA.Count && ix_docB < docB.Count &&
                        commonRowIds.Contains(docA[ix_docA].RowID) && commonRowIds.Contains(docB[ix_docB].RowID))
                    {
                        // Each shared row pair is recorded as a one-row region on both sides. The
                        // two rows need not carry the same ID.
                        identicalRegions.Add(new RowsRegion(ix_docA, 1, ix_docB, 1));
                    }

                    // Common row ID's are meant to continue in single rows,
                    // so there is no need to try to continue checking after our current ending positions.
                    if (ix_docA < docA.Count) { ix_docA++; }
                    // Each cursor is advanced past its shared row, unless it has already reached
                    // the end of its document.
                    if (ix_docB < docB.Count) { ix_docB++; }
                }
                // The lists are reused across iterations and must be empty before the next
                // collection.
                rowIndicesNotShared_docA.Clear();
                rowIndicesNotShared_docB.Clear();
            }

            // After the end of the documents, we might have some un-recorded
            // rows in one of the lists.
            if (ix_docA < docA.Count)
            {
                // The loop ended because one document ran out, so at most one side can still have
                // rows.
                Debug.Assert(ix_docB == docB.Count);
                collectIndicesUntilNextCommonRowId(docA, commonRowIds, ref ix_docA, ref rowIndicesNotShared_docA);
            }
            if (ix_docB < docB.Count)
            {
                Debug.Assert(ix_docA == docA.Count);
                collectIndicesUntilNextCommonRowId(docB, commonRowIds, ref ix_docB, ref rowIndicesNotShared_docB);
            }
            // After the loop, one list is always empty, so this region is only possible if both
            // lists stayed filled from the last collection.
            if (rowIndicesNotShared_docA.Any() && rowIndicesNotShared_docB.Any())
            {
                identicalRegions.Add(new RowsRegion(
                    rowIndicesNotShared_docA.Min(), rowIndicesNotShared_docA.Count,
                    rowIndicesNotShared_docB.Min(), rowIndicesNotShared_docB.Count));
            }
            // The region list is copied into a read-only list, so later changes to the local list
            // do not affect the result.
            return new DiffResult(commonRowIds, identicalRegions);
        }

        /// <summary>
        /// A pair of row spans, one in each document. Lengths count the joinable rows collected,
        /// and can be shorter than end minus start.
        /// </summary>
        [DebuggerDisplay("A: {A_Start} -> {A_Length}  #  B: {B_Start} -> {B_Length}")]
        public struct RowsRegion
        {
            public RowsRegion(int a_Start, int a_Length, int b_Start, int b_Length)
            {
                this.A_Start = a_Start;
                this.A_Length = a_Length;
                this.B_Start = b_Start;
                this.B_Length = b_Length;
            }

            /// <summary>
            /// The starting row index of the row region in the A array.
            /// </summary>
            public readonly int A_Start;
            /// <summary>
            /// The length of the row region in the A array, starting at <see cref="A_Start"/>.
            /// </summary>
            public readonly int A_Length;
            /// <summary>
            /// The starting row index of the row region in the B array.
            /// </summary>
            public readonly int B_Start;
            /// <summary>
            /// The length of the row region in the B array, starting at <see cref="B_Start"/>.
            /// </summary>
            public readonly int B_Length;
        }

        public class DiffResult
        {
            /// <summary>
            /// The common ID set is wrapped, not copied; the region list is copied.
            /// </summary>
            public DiffResult(HashSet<Guid> commonRowIds, IList<RowsRegion> comparableRegions)
            {
                this.CommonRowIds = new ReadOnlyHashSet<Guid>(commonRowIds);
                this.ComparableRegions = comparableRegions.ToList().AsReadOnly();
            }

            public readonly ReadOnlyHashSet<Guid> CommonRowIds;
            public readonly ReadOnlyCollection<RowsRegion> ComparableRegions;
        }

        /// <summary>
        /// Advances fromIndex to the first row whose ID is shared, or to rows.Count. Only rows that
        /// allow joining with the next row are collected; the others are skipped silently. Items
        /// are appended, so callers clear the list between uses.
        /// </summary>
        private static void collectIndicesUntilNextCommonRowId(
            ReadOnlyRowCollection rows, HashSet<Guid> commonRowIds, 
            ref int fromIndex, ref List<int> rowIndicesNotShared)
        {
            while (fromIndex < rows.Count && !commonRowIds.Contains(rows[fromIndex].RowID))
            {
                if (rows[fromIndex].Decoration.JoinWithNextAllowed)
                {
                    rowIndicesNotShared.Add(fromIndex);
                }
                fromIndex++;
            }
        }

        /// <summary>
        /// IDs shared by both documents. Duplicate IDs within one document collapse into one entry.
        /// </summary>
        private static HashSet<Guid> getCommonRowIds(ReadOnlyRowCollection docA, ReadOnlyRowCollection docB)
        {
            var idsFromDocA = gatherDocumentRowIDs(docA);
            var idsFromDocB = gatherDocumentRowIDs(docB);

            return new HashSet<Guid>(idsFromDocA.Intersect(idsFromDocB));
        }

        private static HashSet<Guid> gatherDocumentRowIDs(ReadOnlyRowCollection doc)
        {
            return new HashSet<Guid>(doc.Select(row => row.RowID));
        }
    }
}
