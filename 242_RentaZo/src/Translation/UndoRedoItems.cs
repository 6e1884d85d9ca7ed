using System;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.ApplicationFramework;

namespace RentaZo.Translation
{
#if UNDO_REPEATS  // UndoRedoItem: repeat of 022's src/UndoRedoItem.cs (built)
    /// <summary>
    /// Base class for undo steps. The default Undo and Redo return -1 and change nothing, so only
    /// overriding items act through the collection-based calls.
    /// </summary>
    public abstract class UndoRedoItem : IUndoRedoItem
    {
        protected UndoRedoItem()
        {
        }

        public abstract string DisplayText { get; }

        public abstract bool BigChange { get; }
        public abstract InfoProvisionType ProvidersToRun { get; }

        /// <summary>
        /// Returns the display row index the view should go to, or -1 when nothing was applied.
        /// </summary>
        internal virtual int Undo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate) { return -1; }
        internal virtual void FullUndo(TranslationDocData data) { }
        internal virtual int Redo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate) { return -1; }
        internal virtual void FullRedo(TranslationDocData data) { }
    }
#endif

#if UNDO_REPEATS  // URFilterSort: repeat of 022's src/URFilterSort.cs (built)
    /// <summary>
    /// Records the filter or sort index arrays before and after a change; the view applies them
    /// through its own Undo and Redo with out arrays.
    /// </summary>
    internal class URFilterSort : UndoRedoItem
    {
        public enum FilterOrSort { Filter, Sort }

        private int fullRowCount;
        private int origRowIX;
        private int[] fsiBefore, fsiAfter;
        private bool sortChanged;
        private bool dropped;
        private object undoTagBefore, undoTagAfter;

        internal URFilterSort(int fullRowCount, int origRowIX, int[] fsiBefore, int[] fsiAfter, 
            bool sortChanged, bool dropped, object undoTagBefore, object undoTagAfter)
        {
            this.fullRowCount = fullRowCount;
            this.origRowIX = origRowIX;
            // The before array is kept as the same reference while the after array is copied, so
            // the caller must not change fsiBefore afterwards.
            this.fsiBefore = fsiBefore;
            if (fsiAfter != null)
            {
                this.fsiAfter = new int[fsiAfter.Length];
                for (int i = 0; i != this.fsiAfter.Length; i++)
                    this.fsiAfter[i] = fsiAfter[i];
            }
            this.sortChanged = sortChanged;
            this.dropped = dropped;
            this.undoTagBefore = undoTagBefore;
            this.undoTagAfter = undoTagAfter;
        }

        public FilterOrSort FilterOrSortItem
        {
            // A changed sort takes priority in both the reported kind and the display text.
            get { return sortChanged ? FilterOrSort.Sort : FilterOrSort.Filter; }
        }

        public override string DisplayText
        {
            get
            {
                string display = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Document") + " ";
                if (sortChanged)
                    display += (dropped ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.NoSort") : RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.SortChanged"));
                else
                    display += (dropped ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.NoFilter") : RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FilterChanged"));
                return display;
            }
        }

        public override bool BigChange
        {
            // Sorting or filtering changes the row order of the whole view, so it always counts as
            // a big change.
            get { return true; }
        }
        public override InfoProvisionType ProvidersToRun
        {
            get { return InfoProvisionType.None; }
        }
        public object UndoTagBefore
        {
            get { return undoTagBefore; }
        }
        public object UndoTagAfter
        {
            get { return undoTagAfter; }
        }

        /// <summary>
        /// Hands back a copy each time, so the caller can change the array without damaging the
        /// stored state; a null array stays null.
        /// </summary>
        public void Undo(out int origRowIX, out int[] fsiUndone)
        {
            origRowIX = this.origRowIX;
            if (fsiBefore != null)
            {
                fsiUndone = new int[fsiBefore.Length];
                for (int i = 0; i != fsiBefore.Length; i++)
                    fsiUndone[i] = fsiBefore[i];
            }
            else
                fsiUndone = null;
        }

        public void Redo(out int origRowIX, out int[] fsiRedone)
        {
            origRowIX = this.origRowIX;
            if (fsiAfter != null)
            {
                fsiRedone = new int[fsiAfter.Length];
                for (int i = 0; i != fsiAfter.Length; i++)
                    fsiRedone[i] = fsiAfter[i];
            }
            else
                fsiRedone = null;
        }
    }
#endif

#if UNDO_REPEATS  // URRowEditItem: repeat of 022's src/URRowEditItem.cs (built)
    internal class URRowEditItem : UndoRedoItem
    {
        private int rowNum;
        private IRowUndoRedoItem ruri;
        /// <summary>
        /// Wraps a row-level item; RowNum is 0-based and is shown 1-based, so row 4 appears as
        /// "[5]".
        /// </summary>
        public URRowEditItem(int rowNum, IRowUndoRedoItem ruri) 
        { 
            this.rowNum = rowNum;
            this.ruri = ruri;
        }

        public IRowUndoRedoItem RowUndoRedoItem
        {
            get { return ruri; }
        }
        public int RowNum
        {
            get { return rowNum; }
        }

        public override string DisplayText
        {
            get
            {
                return "[" + (this.RowNum + 1).ToString() + "] " + ruri.DisplayText;
            }
        }

        public override bool BigChange
        {
            get { return false; }
        }
        public override InfoProvisionType ProvidersToRun
        {
            get { return InfoProvisionType.None; }
        }
    }
#endif

#if UNDO_REPEATS  // OneRowItem: repeat of 022's src/OneRowItem.cs (built)
    /// <summary>
    /// Single-row edit. RowIX is the row as shown in the view, OrigRowIX the row in the document
    /// collections; they differ while a filter or sort is active.
    /// </summary>
    internal abstract class OneRowItem : UndoRedoItem
    {
        private int rowIX;
        private int origRowIX;

        protected OneRowItem(int rowIX, int origRowIX) 
        {
            this.rowIX = rowIX;
            this.origRowIX = origRowIX;
        }

        internal int RowIX
        {
            get { return rowIX; }
        }
        internal int OrigRowIX
        {
            get { return origRowIX; }
        }
        public sealed override bool BigChange
        {
            get { return false; }
        }
    }
#endif

#if UNDO_REPEATS  // MergedURItems: repeat of 022's src/MergedURItems.cs (built)
    internal class MergedURItems : UndoRedoItem
    {
        private string displayText;
        private List<UndoRedoItem> items;
        private InfoProvisionType providersToRun;

        /// <summary>
        /// Only single-row items are accepted, and the highest ProvidersToRun among them is kept
        /// for the whole group.
        /// </summary>
        internal MergedURItems(string displayText, List<UndoRedoItem> items)
        {
            foreach (UndoRedoItem item in items)
            {
                OneRowItem oneRowItem = item as OneRowItem;
                if (oneRowItem == null)
                    throw new InvalidOperationException("Only OneRowItems can be merged");
                if (item.ProvidersToRun > this.providersToRun)
                    this.providersToRun = item.ProvidersToRun;
            }
            this.items = items;
            this.displayText = displayText;
        }

        public override string DisplayText
        {
            get
            {
                string display = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowN");
                // The caption uses the first item's row and does not check that the list is not
                // empty.
                display = string.Format(display, (this.items[0] as OneRowItem).RowIX + 1);
                display = display + " " + this.displayText;
                return display;
            }
        }

        public override bool BigChange
        {
            get { return false; }
        }
        public override InfoProvisionType ProvidersToRun
        {
            get { return this.providersToRun; }
        }

        internal override int Undo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            int rix = -1;
            // Items are undone last to first and redone first to last, and the row of item 0 is
            // the one returned.
            for (int i = this.items.Count - 1; i >= 0; i--)
            {
                int undoneRix = this.items[i].Undo(source, target, stats, needsUpdateOnView, ref rowsInNeedOfUpdate);
                if (i == 0)
                    rix = undoneRix;
            }
            return rix;
        }

        internal override int Redo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            int rix = -1;
            for (int i = 0; i < this.items.Count; i++)
            {
                int redoneRix = this.items[i].Redo(source, target, stats, needsUpdateOnView, ref rowsInNeedOfUpdate);
                if (i == 0)
                    rix = redoneRix;
            }
            return rix;
        }
    }
#endif

    internal class URSetTarget : OneRowItem
    {
        Segment before, after;
        List<URRowEditItem> rowEdits = new List<URRowEditItem>();

        internal URSetTarget(int rowIX, int origRowIX, Segment before, Segment after)
            : base(rowIX, origRowIX)
        {
            this.before = before;
            this.after = after;
        }

        /// <summary>
        /// Row edits attached here must be for the same row and must be content edits, not status
        /// edits.
        /// </summary>
        public void AddRowEdit(URRowEditItem rei)
        {
            if (this.RowIX != rei.RowNum)
                throw new InvalidOperationException("Adding URRowEdit to URSetTarget but row number is different");
            if (rei.RowUndoRedoItem.RowStatus)
                throw new InvalidOperationException("Adding URRowEdit to URSetTarget but URRowEdit is for segment status");
            this.rowEdits.Add(rei);
        }

        public override string DisplayText
        {
            get
            {
                string display = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowN");
                display = string.Format(display, RowIX + 1);
                string target = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.TargetChanged");
                display = display + " " + target;
                return display;
            }
        }

        public override InfoProvisionType ProvidersToRun
        {
            get { return InfoProvisionType.FastAndSlow; }
        }

        internal override int Undo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            // Document data is written at the original index while the view flag uses the display
            // index; both dirty flags make the row save and refresh again.
            target[OrigRowIX] = before;
            stats[OrigRowIX].dirty = true;
            stats[OrigRowIX].ContentDirty = true;
            // The counter rises only the first time a row is flagged, so it counts distinct rows;
            // for example, two undos on row 3 add 1.
            if (!needsUpdateOnView[RowIX])
            {
                rowsInNeedOfUpdate++;
                needsUpdateOnView[RowIX] = true;
            }
            return RowIX;
        }

        internal override int Redo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            target[OrigRowIX] = after;
            stats[OrigRowIX].dirty = true;
            stats[OrigRowIX].ContentDirty = true;
            if (!needsUpdateOnView[RowIX])
            {
                rowsInNeedOfUpdate++;
                needsUpdateOnView[RowIX] = true;
            }
            return RowIX;
        }
    }

#if UNDO_REPEATS  // URSetSource: repeat of 022's src/URSetSource.cs (built)
    internal class URSetSource : OneRowItem
    {
        Segment srcBefore, srcAfter;
        internal URSetSource(int rowIX, int origRowIX, Segment srcBefore, Segment srcAfter)
            : base(rowIX, origRowIX)
        {
            this.srcBefore = srcBefore;
            this.srcAfter = srcAfter;
        }

        /// <summary>
        /// Without an after value the step stands for reverting the source, and Redo then writes
        /// the segment's original value.
        /// </summary>
        internal URSetSource(int rowIX, int origRowIX, Segment srcBefore) : base(rowIX, origRowIX)
        {
            this.srcBefore = srcBefore;
            this.srcAfter = null;
        }

        public override string DisplayText
        {
            get
            {
                if (this.srcAfter != null)
                {
                    string display = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowN");
                    display = string.Format(display, RowIX + 1);
                    string source = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.EditSource");
                    display = display + " " + source;
                    return display;
                }
                else
                {
                    string display = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowN");
                    display = string.Format(display, RowIX + 1);
                    string source = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RevertSource");
                    display = display + " " + source;
                    return display;
                }

            }
        }
        public override InfoProvisionType ProvidersToRun
        {
            get { return InfoProvisionType.FastAndSlow; }
        }

        internal override int Undo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            // Both branches restore the same value, so Undo behaves alike for an edit and for a
            // revert.
            if (this.srcAfter != null)
                source[OrigRowIX] = srcBefore;
            else
                source[OrigRowIX] = srcBefore;
            stats[OrigRowIX].dirty = true;
            stats[OrigRowIX].ContentDirty = true;
            if (!needsUpdateOnView[RowIX])
            {
                rowsInNeedOfUpdate++;
                needsUpdateOnView[RowIX] = true;
            }
            return RowIX;
        }

        internal override int Redo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            if (this.srcAfter != null)
                source[OrigRowIX] = srcAfter;
            else
                source[OrigRowIX] = srcBefore.original;
            stats[OrigRowIX].dirty = true;
            stats[OrigRowIX].ContentDirty = true;
            if (!needsUpdateOnView[RowIX])
            {
                rowsInNeedOfUpdate++;
                needsUpdateOnView[RowIX] = true;
            }
            return RowIX;
        }
    }
#endif

    internal class URSetStatus : OneRowItem
    {
        private TranslationSegmentStatus before, after;
        private List<URRowEditItem> rowEdits = new List<URRowEditItem>();

        internal URSetStatus(int rowIX, int origRowIX, TranslationSegmentStatus before, TranslationSegmentStatus after)
            : base(rowIX, origRowIX)
        {
            this.before = before;
            this.after = after;
        }

        public void AddRowEdit(URRowEditItem rei)
        {
            if (this.RowIX != rei.RowNum)
                throw new InvalidOperationException("Adding URRowEdit to URSetStatus but row number is different");
            // Status items take only row edits for segment status, the reverse of the rule in
            // URSetTarget.
            if (!rei.RowUndoRedoItem.RowStatus)
                throw new InvalidOperationException("Adding URRowEdit to URSetStatus but URRowEdit is for content edit");
            this.rowEdits.Add(rei);
        }

        public override string DisplayText
        {
            get
            {
                string display = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowN");
                display = string.Format(display, RowIX + 1);
                string content = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.InfoChanged");
                display = display + " " + content;
                return display;
            }
        }

        public override InfoProvisionType ProvidersToRun
        {
            get { return InfoProvisionType.FastAndSlow; }
        }

        internal override int Undo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            // Puts back the whole status object, then marks it dirty; the flags are set on the
            // object that was restored.
            stats[OrigRowIX] = before;
            stats[OrigRowIX].dirty = true;
            stats[OrigRowIX].ContentDirty = true;
            if (!needsUpdateOnView[RowIX])
            {
                rowsInNeedOfUpdate++;
                needsUpdateOnView[RowIX] = true;
            }
            return RowIX;
        }

        internal override int Redo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            stats[OrigRowIX] = after;
            stats[OrigRowIX].dirty = true;
            stats[OrigRowIX].ContentDirty = true;
            if (!needsUpdateOnView[RowIX])
            {
                rowsInNeedOfUpdate++;
                needsUpdateOnView[RowIX] = true;
            }
            return RowIX;
        }
    }
}
