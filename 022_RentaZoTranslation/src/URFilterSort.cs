/*
 * Records a change of filter or sort as two index arrays, one for the state before and one for
 * after, plus a row index. Unlike the row items, Undo and Redo here don't touch the document. They
 * hand back the stored row index and a fresh copy of the matching array through out parameters,
 * and the caller applies them. The item reports itself as a big change and asks for no info
 * providers.
 */
using Bridarix.Utils.Serialization;
using RentaZo.ApplicationFramework;
using RentaZo.Common;

namespace RentaZo.Translation
{
    /// <summary>
    /// Undo redo item for filtering and sorting
    /// </summary>
    internal class URFilterSort : UndoRedoItem
    {
        public enum FilterOrSort { Filter, Sort };
        int fullRowCount;
        int origRowIX;
        int[] fsiBefore;
        int[] fsiAfter;
        bool sortChanged;
        bool dropped;
        object undoTagBefore;
        object undoTagAfter;

        internal URFilterSort(int fullRowCount, int origRowIX, int[] fsiBefore, int[] fsiAfter, bool sortChanged, bool dropped, object undoTagBefore, object undoTagAfter)
        {
            this.fullRowCount = fullRowCount;
            this.origRowIX = origRowIX;
            this.fsiBefore = fsiBefore;
            // The after array is copied element by element, so later changes the caller makes to
            // the array it passed don't reach this item. A null array stays null.
            if (fsiAfter != null) {
                this.fsiAfter = new int[fsiAfter.Length];
                for (int i = 0; i != this.fsiAfter.Length; ++i)
                    this.fsiAfter[i] = fsiAfter[i];
            }
            this.sortChanged = sortChanged;
            this.dropped = dropped;
            this.undoTagBefore = undoTagBefore;
            this.undoTagAfter = undoTagAfter;
        }

        public FilterOrSort FilterOrSortItem
        {
            get
            {
                // Any item with sortChanged set counts as Sort; all others count as Filter.
                if (sortChanged)
                    return FilterOrSort.Sort;
                else
                    return FilterOrSort.Filter;
            }
        }

        /// <summary>
        /// Get the message to display in the undo-redo menu
        /// </summary>
        public override string DisplayText
        {
            get
            {
                string msg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Document") + " ";
                string endMsg;
                // The two flags pick one of four texts. Sort and dropped gives NoSort, sort alone
                // gives SortChanged, dropped alone gives NoFilter, and neither gives
                // FilterChanged.
                if (sortChanged) {
                    if (dropped)
                        endMsg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.NoSort");
                    else
                        endMsg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.SortChanged");
                }
                else {
                    if (dropped)
                        endMsg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.NoFilter");
                    else
                        endMsg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FilterChanged");
                }
                return msg + endMsg;
            }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.BigChange"/>
        /// </summary>
        public override bool BigChange
        {
            get { return true; }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.ProvidersToRun"/>
        /// </summary>
        public override InfoProvisionType ProvidersToRun
        {
            get { return InfoProvisionType.None; }
        }

        /// <summary>
        /// Tags passed in by the creator and returned unchanged; nothing in this item reads them.
        /// </summary>
        public object UndoTagBefore
        {
            get { return undoTagBefore; }
        }

        public object UndoTagAfter
        {
            get { return undoTagAfter; }
        }

        #region Undo and Redo stuff
        /// <summary>
        /// Undoes the effect of this undo redo item. It depends on the implementation
        /// what a document-level-undo does to the undo stack.
        /// </summary>
        public void Undo(out int origRowIX, out int[] fsiUndone)
        {
            origRowIX = this.origRowIX;
            // A new array is built on every call, so the caller may change it without altering
            // what a later Undo or Redo hands back. A null before array gives null.
            if (fsiBefore != null) {
                fsiUndone = new int[fsiBefore.Length];
                for (int i = 0; i != fsiBefore.Length; ++i)
                    fsiUndone[i] = fsiBefore[i];
            }
            else
                fsiUndone = null;
        }


        /// <summary>
        /// Redoes the effect of this undo redo item. It depends on the implementation
        /// what a document-level-undo does to the undo stack.
        /// </summary>
        public void Redo(out int origRowIX, out int[] fsiRedone)
        {
            // Mirror of Undo, using the after array.
            origRowIX = this.origRowIX;
            if (fsiAfter != null) {
                fsiRedone = new int[fsiAfter.Length];
                for (int i = 0; i != fsiAfter.Length; ++i)
                    fsiRedone[i] = fsiAfter[i];
            }
            else
                fsiRedone = null;
        }
        #endregion
    }
}
