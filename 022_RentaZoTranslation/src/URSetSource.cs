/*
 * Undoes and redoes a change to one row's source segment and its segment ranges. One constructor
 * also records the row's original source and its ranges and sets origIsInvolved; Undo and Redo
 * then replace the source and the original together. The other constructor records only the
 * source. Both directions write to the row at OrigRowIX, set the ranges on the live decoration,
 * and mark the displayed row RowIX for refresh.
 */
using System.Collections.Generic;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Translation.Data.LockSegment;
using RentaZo.Translation.Data.EditSource;

namespace RentaZo.Translation
{
    /// <summary>
    /// Undo/redo item for setting the source
    /// </summary>
    internal partial class URSetSource: OneRowItem
    {
        /// <summary>
        /// Records which constructor was used, and so whether Undo and Redo also restore the
        /// original source and its ranges.
        /// </summary>
        bool origIsInvolved;
        RentaZo.CoreStructures.Segment before;
        List<SegmentRange> rangesBefore;
        RentaZo.CoreStructures.Segment after;
        List<SegmentRange> rangesAfter;
        RentaZo.CoreStructures.Segment origBefore;
        List<SegmentRange> rangesOrigBefore;
        RentaZo.CoreStructures.Segment origAfter;
        List<SegmentRange> rangesOrigAfter;

        /// <summary>
        /// Constructor
        /// </summary>
        internal URSetSource(int rowIX, int origRowIX, RentaZo.CoreStructures.Segment before, List<SegmentRange> rangesBefore,
            RentaZo.CoreStructures.Segment after, List<SegmentRange> rangesAfter,
            RentaZo.CoreStructures.Segment origBefore, List<SegmentRange> rangesOrigBefore,
            RentaZo.CoreStructures.Segment origAfter, List<SegmentRange> rangesOrigAfter)
            : base(rowIX, origRowIX)
        {
            this.origIsInvolved = true;
            this.before = before;
            this.rangesBefore = rangesBefore;
            this.after = after;
            this.rangesAfter = rangesAfter;
            this.origBefore = origBefore;
            this.rangesOrigBefore = rangesOrigBefore;
            this.origAfter = origAfter;
            this.rangesOrigAfter = rangesOrigAfter;
        }


        /// <summary>
        /// Used when only the source changes; the orig fields stay null.
        /// </summary>
        internal URSetSource(int rowIX, int origRowIX, RentaZo.CoreStructures.Segment before, List<SegmentRange> rangesBefore,
            RentaZo.CoreStructures.Segment after, List<SegmentRange> rangesAfter)
            : base(rowIX, origRowIX)
        {
            this.origIsInvolved = false;
            this.before = before;
            this.rangesBefore = rangesBefore;
            this.after = after;
            this.rangesAfter = rangesAfter;
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.DisplayText"/>
        /// </summary>
        public override string DisplayText
        {
            get
            {
                string msgRowN = string.Format(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowN"), this.RowIX + 1);
                string msg;
                // When the original is involved and there is no original after the change, the
                // item is labelled as a source revert; every other case reads as a source edit.
                // The row number is one-based, so RowIX 0 shows as row 1.
                if (origIsInvolved && origAfter == null)
                    msg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RevertSource");
                else
                    msg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.EditSource");
                msgRowN = msgRowN + " " + msg;
                return msgRowN;
            }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.ProvidersToRun"/>
        /// </summary>
        public override InfoProvisionType ProvidersToRun
        {
            get
            {
                return InfoProvisionType.FastAndSlow;
            }
        }

        #region Undo and redo stuff
        /// <summary>
        /// Undoes the effect of this undo redo item. It depends on the implementation
        /// what a document-level-undo does to the undo stack.
        /// </summary>
        /// <remarks>
        /// The caller with notify the view about the needUpdateOnView semantic.
        /// </remarks>
        internal override int Undo(TranslationDocumentCore docData, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            // The decoration is fetched before the source is replaced, and its ranges are set
            // directly on it. The row edit item instead clones the decoration and calls
            // UpdateDecoration.
            RowDecorationImpl rdi = docData[this.OrigRowIX].Decoration as RowDecorationImpl;
            if (origIsInvolved)
            {
                // Source and original source go in with one call. A null range list is passed on
                // as null, not turned into an empty array.
                docData.ReplaceSourceAndOrig(OrigRowIX, before, origBefore, null);
                rdi.SetSourceSegmentRanges(rangesBefore == null ? null : rangesBefore.ToArray());
                rdi.SetOrigSourceSegmentRanges(rangesOrigBefore == null ? null : rangesOrigBefore.ToArray());
            }
            else
            {
                // Only the source and its ranges are restored; the original source and its ranges
                // stay as they are.
                docData.ReplaceSource(OrigRowIX, before, null);
                rdi.SetSourceSegmentRanges(rangesBefore == null ? null : rangesBefore.ToArray());
            }

            // Each row is counted once in rowsInNeedOfUpdate, however many items touch it. The
            // displayed index RowIX is returned so the caller can place the cursor.
            if (! needsUpdateOnView[this.RowIX])
            {
                ++rowsInNeedOfUpdate;
                needsUpdateOnView[this.RowIX] = true;
            }
            return this.RowIX;
        }


        /// <summary>
        /// Redoes the effect of this undo redo item. It depends on the implementation
        /// what a document-level-undo does to the undo stack.
        /// </summary>
        /// <remarks>
        /// The caller with notify the view about the needUpdateOnView semantic.
        /// </remarks>
        internal override int Redo(TranslationDocumentCore docData, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            // Mirror of Undo, using the after segments and ranges.
            RowDecorationImpl rdi = docData[this.OrigRowIX].Decoration as RowDecorationImpl;
            if (origIsInvolved)
            {
                docData.ReplaceSourceAndOrig(OrigRowIX, after, origAfter, null);
                rdi.SetSourceSegmentRanges(rangesAfter == null ? null : rangesAfter.ToArray());
                rdi.SetOrigSourceSegmentRanges(rangesOrigAfter == null ? null : rangesOrigAfter.ToArray());
            }
            else
            {
                docData.ReplaceSource(OrigRowIX, after, null);
                rdi.SetSourceSegmentRanges(rangesAfter == null ? null : rangesAfter.ToArray());
            }
            if (! needsUpdateOnView[this.RowIX])
            {
                ++rowsInNeedOfUpdate;
                needsUpdateOnView[this.RowIX] = true;
            }
            return this.RowIX;
        }

        #endregion
    }
}
