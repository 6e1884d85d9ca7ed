/*
 * Computes row-level differences between an old and a new version of a translation document as
 * DocumentRowDiffRange values, each holding a start index in the old document, the old rows
 * replaced there and the new rows put in their place. DiffXTranslate and DiffMajorCompare share
 * one generic path: wrap rows in policy-typed RowToDiff objects, run Bridarix's array diff, copy
 * each edit into a range and pass the ranges to MovedRangeDetector. DiffMinor instead matches rows
 * by RowID in a single parallel walk over both documents. DiffMinor and DiffMajorCompare also mark
 * source changes on the new rows' decorations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.Translation.Versioning
{
    public static class TranslationDocDiffer
    {
        /// <summary>
        /// Holds the array-diff path for one policy type; in GetDiff the policy type also decides
        /// whether source changes get marked.
        /// </summary>
        private class GenericDiffer<TRowDiffPolicy>
            where TRowDiffPolicy : IRowDiffPolicy, new()
        {
            /// <summary>
            /// Created once per closed generic type, so every GenericDiffer of the same policy
            /// shares this instance; it supplies SegmentsEqual for markSourceChanges.
            /// </summary>
            private static TRowDiffPolicy diffPolicy = new ();

            public RowToDiff<TRowDiffPolicy>[] CreateRowArray(IEnumerable<TranslationRowImpl> srcRows, bool sourceOnly)
            {
                // srcRows is enumerated twice, once by Count and again by foreach, so the sequence
                // must yield the same rows in the same order both times or the array is left with
                // trailing nulls or overrun.
                var ret = new RowToDiff<TRowDiffPolicy>[srcRows.Count()];

                int i = 0;
                foreach (var origRow in srcRows)
                {
                    RowToDiff<TRowDiffPolicy> rowToDiff = new RowToDiff<TRowDiffPolicy>();
                    rowToDiff.Row = origRow;

                    ret[i] = rowToDiff;
                    i++;
                }

                return ret;
            }

            /// <summary>
            /// Marks changes after diffing. After this function:
            /// * modified segments have IRowDecorationVersionEdit.SrcMetaChangeStatus == Changed
            /// * added segments have IRowDecorationVersionEdit.SrcMetaChangeStatus == Changed
            /// </summary>
            private void markSourceChanges(RentaZo.CoreStructures.TranslationRow[] oldRows, RentaZo.CoreStructures.TranslationRow[] newRows)
            {
                // Start index for the search in the old rows; nothing updates it, so every new
                // row's search starts at index 0 and ends when it wraps back there.
                int lastOldRowIndexOffset = 0;

                if (newRows != null)
                {
                    for (int i = 0; i < newRows.Length; i++)
                    {
                        int oldRowIndex = lastOldRowIndexOffset;
                        // With null or empty old rows this block is skipped, so no new row in the
                        // range is marked.
                        if (oldRows != null && oldRows.Length != 0 && newRows.Length != 0)
                        {
                            // Scans forward for the old row with the same RowID, wrapping to 0;
                            // the scan also stops at the first null row on either side.
                            while (newRows[i] != null &&
                                    oldRows[oldRowIndex] != null &&
                                    newRows[i].RowID != oldRows[oldRowIndex].RowID)
                            {
                                oldRowIndex++;
                                if (oldRowIndex == oldRows.Length)
                                {
                                    oldRowIndex = 0;
                                }

                                // Example with three old rows and no match: the index goes 0, 1,
                                // 2, wraps to 0 and stops there, and the check below then sees a
                                // RowID mismatch at index 0 and treats the row as new.
                                if (oldRowIndex == lastOldRowIndexOffset)
                                {
                                    // wrapped around
                                    break;
                                }
                            }

                            bool srcModified = false;
                            // has the item been moved down the list in a later versions ?
                            if (
                                newRows[i] != null &&
                                oldRows[oldRowIndex] != null &&
                                newRows[i].RowID == oldRows[oldRowIndex].RowID)
                            {
                                // changed item
                                if (!diffPolicy.SegmentsEqual(newRows[i].Source, oldRows[oldRowIndex].Source))
                                {
                                    srcModified = true;
                                }
                            }
                            else
                            {
                                // this is a new entry
                                srcModified = true;
                            }

                            // Only rows with a Target get marked; a new row whose Target is null
                            // stays unmarked even when it is new or its source changed.
                            if (newRows[i] != null && newRows[i].Target != null)
                            {
                                if (srcModified)
                                {
                                    // The decoration must implement IRowDecorationVersionEdit,
                                    // otherwise the cast throws InvalidCastException.
                                    var decoration = (IRowDecorationVersionEdit)newRows[i].Decoration;
                                    decoration.MarkSrcMetaAsChanged();
                                }
                            }

                        }
                    }
                }
            }

            /// <summary>
            /// Turns the edit items from Bridarix's array diff into ranges; returns null when the
            /// diff finds no edits.
            /// </summary>
            public DocumentRowDiffRange[] GetDiff(RowToDiff<TRowDiffPolicy>[] oldRows, RowToDiff<TRowDiffPolicy>[] newRows)
            {
                Bridarix.Utils.Diff.Item[] diffOutput = Bridarix.Utils.Diff.DiffArrays(oldRows, newRows);

                if (diffOutput.Length != 0)
                {
                    DocumentRowDiffRange[] retval = new DocumentRowDiffRange[diffOutput.Length];

                    for (int i = 0; i < diffOutput.Length; i++)
                    {
                        // copy diff output for external export
                        DocumentRowDiffRange curRange = default;
                        // Example: an item with StartA 4, deletedA 2, StartB 4 and insertedB 3
                        // yields a range at old index 4 holding old rows 4 and 5 and new rows 4, 5
                        // and 6.
                        curRange.RowIdxInOriginal = (uint)diffOutput[i].StartA;

                        curRange.OldRows = new TranslationRow[diffOutput[i].deletedA];
                        if (curRange.OldRows.Length != 0)
                        {
                            int outIx = 0;
                            for (int j = diffOutput[i].StartA; j < diffOutput[i].StartA + diffOutput[i].deletedA; j++)
                            {
                                curRange.OldRows[outIx] = oldRows[j].Row;
                                outIx++;
                            }
                        }

                        curRange.NewRows = new TranslationRow[diffOutput[i].insertedB];
                        if (curRange.NewRows.Length != 0)
                        {
                            int outIx = 0;
                            for (int j = diffOutput[i].StartB; j < diffOutput[i].StartB + diffOutput[i].insertedB; j++)
                            {
                                curRange.NewRows[outIx] = newRows[j].Row;
                                outIx++;
                            }
                        }

                        // Only the major-compare policy marks source changes, and only within each
                        // range's own old and new rows, so a new row is matched by RowID only
                        // against old rows of the same range.
                        if (typeof(TRowDiffPolicy) == typeof(RowDiffPolicyMajorCompare))
                        {
                            markSourceChanges(curRange.OldRows, curRange.NewRows);
                        }

                        retval[i] = curRange;
                    }

                    return retval;
                }

                return null;
            }
        }

        /// <summary>
        /// Positions of one RowID in the old and new document; -1 means the row is absent from that
        /// document.
        /// </summary>
        private class GuidInfo
        {
            public int RowIdxInOld = -1;
            public int RowIdxInNew = -1;
        }

        /// <summary>
        /// Walks both documents in step, using RowID sets built first to tell deleted and added
        /// rows from kept ones. Consecutive differing rows are collected into one range, closed by
        /// the next pair Compare reports equal or by the end of the walk. Example: old A,B,C and
        /// new A,X,C give one range at index 1 with old rows [B] and new rows [X], provided Compare
        /// finds A and C equal.
        /// </summary>
        public static DocumentRowDiffRange[] DiffMinor(TranslationDocumentCore oldData, TranslationDocumentCore newData)
        {
            var oldGuids = new Dictionary<Guid, GuidInfo>();
            var newGuids = new Dictionary<Guid, GuidInfo>();
            var deletedGuids = new Dictionary<Guid, GuidInfo>();
            int minAddedRowIdxInNew = -1;
            var retval = new List<DocumentRowDiffRange>();
            int diffRangeStart = -1;
            List<TranslationRow> diffOldRows = null;
            List<TranslationRow> diffNewRows = null;
            int oldRowIdx;
            int newRowIdx;

            #region Calculate GUIDs in- and exclusive to documents
            // Every old RowID maps to its index; a RowID that occurs twice keeps only its later
            // index.
            for (int i = 0; i != oldData.DocumentInfo.AllSegmentCount; i++)
            {
                oldGuids[oldData[i].RowID] = new GuidInfo();
                oldGuids[oldData[i].RowID].RowIdxInOld = i;
            }

            // New rows with unknown RowIDs become added rows; kept rows record their new index and
            // take over the old row's version info.
            for (int i = 0; i != newData.DocumentInfo.AllSegmentCount; i++)
            {
                if (!oldGuids.ContainsKey(newData[i].RowID))
                {
                    newGuids[newData[i].RowID] = new GuidInfo();
                    newGuids[newData[i].RowID].RowIdxInNew = i;
                }
                else
                {
                    // here we just copy the metadata because here there is no MajVersion to be copied over
                    // (MinVersions are always in the same MajVersion)
                    GuidInfo ioldGuids = oldGuids[newData[i].RowID];
                    ioldGuids.RowIdxInNew = i;
                    // The old decoration is cast to RowDecorationImpl and the new one to
                    // IRowDecorationVersionEdit; either cast throws InvalidCastException if the
                    // decoration has another type.
                    var oldRow = oldData[ioldGuids.RowIdxInOld];

                    ((IRowDecorationVersionEdit)newData[i].Decoration).
                        CopyVersionInfoFromPreviousRowDecoration((RowDecorationImpl)oldRow.Decoration);
                }
            }

            // Old RowIDs never seen in the new document are the deleted rows.
            foreach (KeyValuePair<Guid, GuidInfo> kvp in oldGuids)
            {
                if (kvp.Value.RowIdxInNew == -1)
                {
                    deletedGuids[kvp.Key] = new GuidInfo();
                    deletedGuids[kvp.Key].RowIdxInOld = kvp.Value.RowIdxInOld;
                }
            }
            #endregion

            #region Finding the index of the first added row in the new document
            // minAddedRowIdxInNew gets the smallest new-document index of any kept row, and stays
            // -1 when the old document is empty or no row is kept.
            if (oldGuids.Values.Count > 0)
            {
                var commonGuids = oldGuids.Values.ToList().FindAll(u => u.RowIdxInNew > -1);
                if (commonGuids.Count() > 0)
                {
                    minAddedRowIdxInNew = commonGuids.Min(u => u.RowIdxInNew);
                }
            }
            #endregion

            oldRowIdx = 0;
            newRowIdx = 0;
            while (oldRowIdx < oldData.DocumentInfo.AllSegmentCount || newRowIdx < newData.DocumentInfo.AllSegmentCount)
            {
                // A Source left null marks that side as past its end; the cases below read it as
                // no row being there.
                Segment curOldSrc = null, curNewSrc = null;
                Segment curOldTrg = null, curNewTrg = null;
                if (oldRowIdx < oldData.DocumentInfo.AllSegmentCount)
                {
                    curOldSrc = oldData[oldRowIdx].Source;
                    curOldTrg = oldData[oldRowIdx].Target;
                }
                if (newRowIdx < newData.DocumentInfo.AllSegmentCount)
                {
                    curNewSrc = newData[newRowIdx].Source;
                    curNewTrg = newData[newRowIdx].Target;
                }

                // A row with a new RowID and no range open opens an empty range at the current
                // old row, so inserted rows always fall inside a range.
                if (diffRangeStart == -1 && curNewSrc != null && newGuids.ContainsKey(newData[newRowIdx].RowID))
                {
                    diffRangeStart = oldRowIdx;
                    diffOldRows = new List<TranslationRow>();
                    diffNewRows = new List<TranslationRow>();
                }

                // CASE 1: Old deleted item
                if (curOldSrc != null && deletedGuids.ContainsKey(oldData[oldRowIdx].RowID))
                {
                    // A deleted old row opens a range at its own index if none is open, and only
                    // the old index advances.
                    if (diffRangeStart == -1)
                    {
                        diffRangeStart = oldRowIdx;
                        diffOldRows = new List<TranslationRow>();
                        diffOldRows.Add(oldData[oldRowIdx]);
                        diffNewRows = new List<TranslationRow>();
                    }
                    else
                    {
                        diffOldRows.Add(oldData[oldRowIdx]);
                    }

                    oldRowIdx++;
                }
                // CASE 2: New item
                else if (curNewSrc != null && newGuids.ContainsKey(newData[newRowIdx].RowID))
                {
                    if (diffRangeStart == -1 && newRowIdx > minAddedRowIdxInNew)
                    {
                        throw new InvalidProgramException("Row with new GUID detected but not in diff range");
                    }

                    if (diffRangeStart == -1 && newRowIdx < minAddedRowIdxInNew && minAddedRowIdxInNew > 0)
                    {
                        diffRangeStart = oldRowIdx;
                        if (diffNewRows == null)
                        {
                            diffNewRows = new List<TranslationRow>();
                        }

                        if (diffOldRows == null)
                        {
                            diffOldRows = new List<TranslationRow>();
                        }
                    }

                    // Added rows always get their source marked as changed, and only the new index
                    // advances.
                    var curDec = (IRowDecorationVersionEdit)newData[newRowIdx].Decoration;
                    curDec.MarkSrcMetaAsChanged();
                    diffNewRows.Add(newData[newRowIdx]);

                    newRowIdx++;
                }
                // CASE 3: only items inserted on the end of the document
                else if (oldRowIdx >= oldData.DocumentInfo.AllSegmentCount)
                {
                    // Reached once the old rows are used up and the new row is not an added one,
                    // such as a kept row whose old position was passed earlier; it joins the open
                    // range's new rows.
                    diffNewRows.Add(newData[newRowIdx]);
                    newRowIdx++;
                }
                // CASE 4: only items deleted on the end of the document
                else if (newRowIdx >= newData.DocumentInfo.AllSegmentCount)
                {
                    // Mirror of the previous case: the new rows are used up and the remaining old
                    // row, not a deleted one, joins the open range's old rows.
                    diffOldRows.Add(oldData[oldRowIdx]);
                    oldRowIdx++;
                }
                // CASE 5: matching row IDs, diff the contents
                else
                {
                    bool rowEq, isSrcChanged;
                    // Pairs the rows at the two current positions, whose RowIDs can differ after a
                    // reorder; an unequal pair joins the range, and its source is marked only when
                    // Compare also sets isSrcChanged.
                    MinorVersionComparator.Compare(oldData[oldRowIdx], newData[newRowIdx], out rowEq, out isSrcChanged);

                    if (!rowEq)
                    {
                        if (isSrcChanged)
                        {
                            var curDes = (IRowDecorationVersionEdit)newData[newRowIdx].Decoration;
                            curDes.MarkSrcMetaAsChanged();
                        }

                        if (diffRangeStart == -1)
                        {
                            diffRangeStart = oldRowIdx;
                            diffOldRows = new List<TranslationRow>();
                            diffOldRows.Add(oldData[oldRowIdx]);
                            diffNewRows = new List<TranslationRow>();
                            diffNewRows.Add(newData[newRowIdx]);
                        }
                        else
                        {
                            diffOldRows.Add(oldData[oldRowIdx]);
                            diffNewRows.Add(newData[newRowIdx]);
                        }
                    }
                    else
                    {
                        // An equal pair ends the open range; the equal rows themselves stay
                        // outside it.
                        if (diffRangeStart != -1)
                        {
                            DocumentRowDiffRange curRange = default;
                            curRange.RowIdxInOriginal = (uint)diffRangeStart;
                            curRange.OldRows = diffOldRows.ToArray();
                            curRange.NewRows = diffNewRows.ToArray();
                            retval.Add(curRange);
                            diffRangeStart = -1;
                            diffOldRows = null;
                            diffNewRows = null;
                        }
                    }

                    // Both indexes advance whether or not the pair was equal.
                    oldRowIdx++;
                    newRowIdx++;
                }
            }

            // Flushes a range still open at the end, which holds the trailing differing rows.
            if (diffRangeStart != -1)
            {
                DocumentRowDiffRange curRange = default;
                curRange.RowIdxInOriginal = (uint)diffRangeStart;
                curRange.OldRows = diffOldRows.ToArray();
                curRange.NewRows = diffNewRows.ToArray();
                retval.Add(curRange);
                diffRangeStart = -1;
                diffOldRows = null;
                diffNewRows = null;
            }

            return retval.ToArray();
        }

        /// <summary>
        /// Uses the XTranslate policy, for which GetDiff marks no source changes.
        /// </summary>
        public static DocumentRowDiffRange[] DiffXTranslate(IEnumerable<TranslationRowImpl> oldDoc, IEnumerable<TranslationRowImpl> newDoc)
        {
            return diffWithPolicy<RowDiffPolicyXTranslate>(oldDoc, newDoc);
        }

        /// <summary>
        /// Uses the major-compare policy; GetDiff then also marks changed and added sources on the
        /// new rows' decorations.
        /// </summary>
        public static DocumentRowDiffRange[] DiffMajorCompare(IEnumerable<TranslationRowImpl> oldDoc,
            IEnumerable<TranslationRowImpl> newDoc)
        {
            return diffWithPolicy<RowDiffPolicyMajorCompare>(oldDoc, newDoc);
        }

        private static DocumentRowDiffRange[] diffWithPolicy<TRowDiffPolicy>(IEnumerable<RentaZo.CoreStructures.TranslationRowImpl> oldDoc,
            IEnumerable<RentaZo.CoreStructures.TranslationRowImpl> newDoc)
            where TRowDiffPolicy : IRowDiffPolicy, new()
        {
            GenericDiffer<TRowDiffPolicy> gd = new GenericDiffer<TRowDiffPolicy>();

            RowToDiff<TRowDiffPolicy>[] newRows = gd.CreateRowArray(newDoc, true);
            RowToDiff<TRowDiffPolicy>[] oldRows = gd.CreateRowArray(oldDoc, true);

            DocumentRowDiffRange[] diffParts = gd.GetDiff(oldRows, newRows);

            // GetDiff returns null for documents without edits; callers get an empty array
            // instead.
            if (diffParts == null)
                return new DocumentRowDiffRange[] { };

            // The ranges are handed to MovedRangeDetector for the same policy, and its result is
            // returned as is.
            diffParts = MovedRangeDetector<TRowDiffPolicy>.AddMovedBlocksToDiffRanges(diffParts);

            return diffParts;
        }
    }
}
