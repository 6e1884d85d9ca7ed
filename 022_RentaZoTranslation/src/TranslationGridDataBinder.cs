using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Controls;
using System;
using System.Collections.Generic;

namespace RentaZo.Translation // namespace-lint: ok, mar 2 21; declares a grid data provider to TranslationGrid, in a different namespace.
{
    // This class is essentially a data provider for the grid TranslationGrid
    public class TranslationGridDataBinder : IGridDataBinder<TranslationGridData>
    {
        private bool editSourceMode;
        private TranslationDocument doc; // namespace-lint: ok-untested

        /// <summary>
        /// Raised with false for a normal refresh and with true for a forced one.
        /// </summary>
        public event IGridDataBinderDataUpdatedHandler DataUpdated;

        // RowUndoMessages allows you to customize the message in the Undo box.
        // Put an entry in here for row N and its value will replace the usual
        // "row edited" text.
        public Dictionary<int, string> RowUndoMessages = new Dictionary<int, string>();

        public TranslationGridDataBinder(TranslationDocument doc) // namespace-lint:ok-untested public api is here.
        {
            this.doc = doc;
        }

        public int RowCount
        {
            get { return doc.Accessor.RowCount; }
        }

        public int MaxRowNumber
        {
            get { return doc.FullRowCount; }
        }

               // The "row number" isn't a row index, but an id of a row shown to the users.
        // Therefore, it is -1 if this row doesn't exist (but ishidden, for example).
        public int GetOriginalRowNumber(int row) // namespace-lint: ok-untested
        {
            return doc.Accessor.GetOriginalIndex(row);
        }

        public bool EditSourceMode // namespace-lint: ok-unused
        {
            get { return editSourceMode; }
            set { editSourceMode = value; }
        }

        #region IGridDataBinder Members  // namespace-lint: ok-untested
        private void checkIndexBounds(int row)
        {
            // Accepts rows up to RowCount + 1. For example, with RowCount 10, row 11 passes and
            // row 12 throws.
            if (row < 0 || row - 1 > doc.Accessor.RowCount)  // maybe we don't need to save the last row...
            {
                String msg = "RowCount: " + this.RowCount.ToString() + "; requested: " + row.ToString(); // namespace-lint: ok-untested

                ArgumentOutOfRangeException x = new ArgumentOutOfRangeException("row", msg); // namespace-lint: ok-untested
                throw x;
            }
        }

        /// <summary>
        /// Each read builds a fresh TranslationGridData snapshot of the row.
        /// </summary>
        public TranslationGridData this[int rowIX] // namespace-lint: ok-untested
        {
            get
            {
                checkIndexBounds(rowIX);
                return new TranslationGridData(doc, rowIX);
            }
            set
            {
                // It looks like the setter is every time called with the current data in the row -
                // even if the row was not edited.
                checkIndexBounds(rowIX);

                // In source-edit mode, one save writes the edited source and then leaves the mode.
                // The invalid source ranges are passed along with the valid ones so the accessor
                // can tidy them up.
                if (editSourceMode)
                {
                    // Sometimes the Sourceranges Setter is wrong since view's Target Ranges wasn't adapted, so tidy up the ranges too.
                    List<SegmentRange> tidyupRanges = new List<SegmentRange>(value.EditableData.SourceRanges);
                    tidyupRanges.AddRange(value.EditableData.InvalidSourceRanges);
                    if (value.EditableData.EditedSource != null)
                    {
                        doc.Accessor.SetSourceFromView(rowIX, value.EditableData.EditedSource, tidyupRanges, false);
                    }
                    // Cleared even when EditedSource is null, so the next save always goes through
                    // the target path.
                    editSourceMode = false;
                }
                else
                {
                    /// BOOKMARK UNDO
                    // This should be done only when the user is editing the row, not necessarily on any kind of editing action (including adding a comment).
                    if (doc.Accessor.HasMergeBookmark)
                        doc.Accessor.MergeFromBookMark(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));
                    else if (doc.Accessor.HasFullUndoCopy)
                        doc.Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));

                    String undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowEdited");
                    if (this.RowUndoMessages.ContainsKey(rowIX))
                    {
                        undoMessage = this.RowUndoMessages[rowIX];
                        this.RowUndoMessages.Remove(rowIX);
                    }
                    // The row-level undo history is purged only after the target and info have
                    // been written.
                    doc.Accessor.SetTargetAndInfoFromView(rowIX, value.EditableData, undoMessage, false); // namespace-lint: ok-tested
                    doc.Accessor.PurgeRowLevelUndo(rowIX);
                }
            }
        }

        public void RowUndoRedo(int rowNum, IRowUndoRedoItem ruri)
        {
            doc.Accessor.AddRowUndoRedo(rowNum, ruri);
        }

        public bool IsRowUpdated(int row)
        {
            return doc.Accessor.RowNeedsUpdate(row);
        }

        public void ClearUpdateFlag(int row)
        {
            doc.Accessor.ClearUpdateFlag(row);
        }

        public void DataUpdateReadyOnView()
        {
            doc.Accessor.ClearAllUpdateFlags();
        }

        public void UpdateView()
        {
            if (this.DataUpdated != null) { this.DataUpdated(false); } // sometimes the doc sends an update message - for example, when we changed a TB
        }

        public void ForceUpdateView()
        {
            if (this.DataUpdated != null) { this.DataUpdated(true); } // sometimes the doc sends an update message - for example, when we changed a TB
        }
        #endregion

    }
}
